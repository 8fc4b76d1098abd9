using UnityEngine;

/// <summary>
/// The options pop-up and what it spawns: the credits and the notices for displays that cannot
/// leave or keep full screen.
/// </summary>
public static class OptionPopUps
{
	public static void Register()
	{
		Build.Prefab("MainMenu/Options", OptionsPrefab);
		Build.Prefab("MainMenu/Credit", CreditPrefab);
		Build.Prefab("MainMenu/NoFullScreen", NoFullScreenPrefab);
		Build.Prefab("MainMenu/NoWindowMode", () => NoWindowModePrefab("NoWindowMode"));
		// Its name holds "AltEnt": NoWindowMode lets this one show again once dismissed.
		Build.Prefab("MainMenu/NoWindowModeAltEnt", () => NoWindowModePrefab("NoWindowModeAltEnt"));
	}

	public static void Wire(MainMenu menu)
	{
		menu.spawnOptions = Build.Template("MainMenu/Options");
	}

	/// <summary>Three volume sliders, the full screen and cursor toggles, Cancel, OK and Credit.</summary>
	static GameObject OptionsPrefab()
	{
		GameObject root = Build.Object("Options");
		Options options = root.AddComponent<Options>();
		options.blackTex = Build.Button("BlackTex", root);
		Build.Text("OptionsTitle", root, "Options");
		foreach (string slider in new[] { "Sound", "Music", "Ambience" })
		{
			Build.Text("Label" + slider, root, slider);
			Build.Control<UISlider>("Slider_" + slider + "_Volume", root);
		}
		Build.Text("LabelFullScreen", root, "Full screen");
		Build.Toggle("Toggle_FullScreen", root, "On", "Off");
		Build.Text("LabelCustomCursor", root, "Custom cursor");
		Build.Toggle("Toggle_CustomCursor", root, "On", "Off");
		Build.Button("ButtonCancelOptions", root, "Cancel");
		Build.Button("ButtonOKOptions", root, "OK");
		Build.Button("ButtonCreditOptions", root, "Credits");
		options.spawnCredits = Build.Template("MainMenu/Credit");
		options.spawnNoFullScreen = Build.Template("MainMenu/NoFullScreen");
		options.spawnNoWindow = Build.Template("MainMenu/NoWindowMode");
		options.spawnNoWindowAlt = Build.Template("MainMenu/NoWindowModeAltEnt");
		return root;
	}

	/// <summary>The credits pages, one shown at a time; a tap on the page turns to the next.</summary>
	static GameObject CreditPrefab()
	{
		GameObject root = Build.Object("Credit");
		Credit credit = root.AddComponent<Credit>();
		credit.pages = new UIButton[3];
		for (int i = 0; i < credit.pages.Length; i++)
		{
			credit.pages[i] = Build.Button("CreditPage" + (i + 1), root, "Credits page " + (i + 1));
			credit.pages[i].Hide(true);
		}
		credit.btnOK = Build.Button("ButtonOKCredit", root, "OK");
		return root;
	}

	static GameObject NoFullScreenPrefab()
	{
		GameObject root = Build.Object("NoFullScreen");
		Build.Text("NoFullScreenMessage", root, "Full screen is not supported on this display");
		root.AddComponent<NoFullScreen>().btnOK = Build.Button("ButtonOKNoFullScreen", root, "OK");
		return root;
	}

	static GameObject NoWindowModePrefab(string name)
	{
		GameObject root = Build.Object(name);
		NoWindowMode notice = root.AddComponent<NoWindowMode>();
		notice.bgBtn = Build.Button("Background" + name, root);
		Build.Text(name + "Message", root, "Window mode is not supported on this display");
		notice.okBtn = Build.Button("ButtonOK" + name, root, "OK");
		return root;
	}
}
