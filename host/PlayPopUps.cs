using UnityEngine;

/// <summary>
/// The pop-ups of play, exit and the notices: choose game mode, extra, exit, no supported (spawned
/// by MainMenu), no sound card (AudioMaxi) and corrupted (ProfileStructure/SaveStructure).
/// </summary>
public static class PlayPopUps
{
	public static void Register()
	{
		Build.Prefab("Menu/ChooseGameMode", ChooseGameModePrefab);
		Build.Prefab("Menu/Extra", ExtraPrefab);
		Build.Prefab("Menu/Exit", ExitPrefab);
		Build.Prefab("Menu/NoSupported", NoSupportedPrefab);
		Build.Prefab("System/NoSoundCard", NoSoundCardPrefab);
		Build.Prefab("System/Corrupted", CorruptedPrefab);
	}

	public static void Wire(MainMenu menu)
	{
		menu.spawnChooseGameLevel = Build.Template("Menu/ChooseGameMode");
		menu.spawnExtra = Build.Template("Menu/Extra");
		menu.spawnExit = Build.Template("Menu/Exit");
		menu.spawnNoSupported = Build.Template("Menu/NoSupported");
	}

	/// <summary>
	/// The toggles list "On" before "Off": they hand the tap on after flipping, and the script sets
	/// the other toggle to the opposite state by name, so the pair excludes each other.
	/// </summary>
	static GameObject ChooseGameModePrefab()
	{
		ChooseGameMode mode = Build.Add<ChooseGameMode>("ChooseGameMode");
		GameObject root = mode.gameObject;
		mode.blendBtn = Build.Button("BlendTexture", root);
		Build.Text("ChooseGameModeTitle", root, "Choose game mode");
		mode.timeMode = Build.Toggle("TimeMode", root, "On", "Off");
		mode.timeMode.Text = "Time";
		mode.relaxMode = Build.Toggle("RelaxMode", root, "On", "Off");
		mode.relaxMode.Text = "Relax";
		mode.btnOK = Build.Button("ModeOK", root, "OK");
		mode.btnCancel = Build.Button("ModeCancel", root, "Cancel");
		return root;
	}

	/// <summary>One label for each of the 33 achievements and the close button.</summary>
	static GameObject ExtraPrefab()
	{
		Extra extra = Build.Add<Extra>("Extra");
		Build.Text("ExtraTitle", extra.gameObject, "Achievements");
		extra.achievementText = new SpriteText[33];
		for (int i = 0; i < extra.achievementText.Length; i++)
			extra.achievementText[i] = Build.Text("ExtraAchievement" + (i + 1), extra.gameObject);
		extra.btnClose = Build.Button("ExtraClose", extra.gameObject, "Close");
		return extra.gameObject;
	}

	static GameObject ExitPrefab()
	{
		ExitGame exit = Build.Add<ExitGame>("Exit");
		Build.Text("ExitTitle", exit.gameObject, "Exit the game?");
		exit.yesExit = Build.Button("ExitYes", exit.gameObject, "Yes");
		exit.noExit = Build.Button("ExitNo", exit.gameObject, "No");
		return exit.gameObject;
	}

	static GameObject NoSupportedPrefab()
	{
		NoSupported notice = Build.Add<NoSupported>("NoSupported");
		Build.Text("NoSupportedMessage", notice.gameObject, "This display is not supported.");
		notice.btnOK = Build.Button("NoSupportedOK", notice.gameObject, "OK");
		return notice.gameObject;
	}

	static GameObject NoSoundCardPrefab()
	{
		NoSoundCard notice = Build.Add<NoSoundCard>("NoSoundCard");
		notice.bgBtn = Build.Button("BlendTexture", notice.gameObject);
		Build.Text("NoSoundCardMessage", notice.gameObject, "No sound card was found.");
		notice.okBtn = Build.Button("NoSoundCardOK", notice.gameObject, "OK");
		return notice.gameObject;
	}

	static GameObject CorruptedPrefab()
	{
		Corrupted notice = Build.Add<Corrupted>("Corrupted");
		Build.Text("CorruptedMessage", notice.gameObject, "A saved file could not be read; it starts afresh.");
		notice.btnOK = Build.Button("CorruptedOK", notice.gameObject, "OK");
		return notice.gameObject;
	}
}
