/*
 * Builds in code the objects each scene and prefab of the game would hold. Register binds each
 * scene name to a builder method and each prefab name to a factory, then lets the pop-up, world
 * map and leveling classes register theirs. Each scene builder makes a root object, adds the
 * game's components under it and fills their fields, so scripts find the objects and references
 * they expect. Overlays is shared: the movie and main menu scenes call it last, as does the world
 * map.
 */
using UnityEngine;

/// <summary>
/// What Unity's scenes and prefabs would hold: for each scene name the game loads, the objects the
/// scripts find by name or tag and the components a scene would wire; and the prefabs it loads.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("ASplashScreen", SplashScreenScene);
		Engine.RegisterScene("Movie", MovieScene);
		Engine.RegisterScene("Loading", LoadingScene);
		Engine.RegisterScene("MainMenu", MainMenuScene);
		Build.Prefab("SettingStructure", SettingStructurePrefab);
		// The factory returns the button's GameObject, so the prefab is the whole object and not
		// just the UIButton component.
		Build.Prefab("System/SkipAll", () => Build.Button("SkipAll", null, "Skip").gameObject);
		ProfilePopUps.Register();
		OptionPopUps.Register();
		PlayPopUps.Register();
		WorldMapScene.Register();
		LevelingScene.Register();
	}

	static void SplashScreenScene()
	{
		Build.Sprite("PublisherLogo", null, null, 0f);
		Build.Add<SplashScreen>("SplashScreen");
		// The debug log console: made once by its Instance and kept across scenes.
		DebugLogAdv.Instance.Init();
	}

	/// <summary>Kept across scenes: the settings, the button sound, the power-up table, the cursor.</summary>
	static GameObject SettingStructurePrefab()
	{
		GameObject root = Build.Object("SettingStructure", null, "GameController");
		root.AddComponent<DontDestroyOnLoad>();
		AudioSource click = Build.Add<AudioSource>("ButtonSound", root);
		click.clip = new AudioClip { name = "button" };
		root.AddComponent<SettingStructure>();
		root.AddComponent<TextPowerUp>();
		CustomCursor cursor = root.AddComponent<CustomCursor>();
		// Both fields are set right after AddComponent, before CustomCursor.Start runs; Start and
		// LateUpdate use cursorSprite, and uiCamera turns the mouse position into the cursor's
		// world position.
		cursor.cursorSprite = Build.Object("Cursor", root);
		cursor.uiCamera = Build.Add<Camera>("CursorCamera", root);
		return root;
	}

	/// <summary>The fade overlays that scenes cover themselves with before a scene change.</summary>
	public static void Overlays(GameObject parent)
	{
		Build.Sprite("LoadingPicture", parent, "Respawn", 0f);
		Build.Sprite("BlackTexture", parent, "Finish", 0f).gameObject.AddComponent<BoxCollider>().enabled = false;
	}

	static void MovieScene()
	{
		GameObject root = Build.Object("MovieRoot");
		GameObject screen = Build.Object("MovieContainer", root);
		MovieContainer movie = screen.AddComponent<MovieContainer>();
		screen.AddComponent<MeshRenderer>();
		movie.playMovie = screen.AddComponent<PlayMovie>();
		movie.movieVolume = screen.AddComponent<AudioSource>();
		movie.soundListener = Build.Add<AudioListener>("Listener", root);
		MovieSubtitle subtitles = screen.AddComponent<MovieSubtitle>();
		// The builder makes one subtitle text per speaker, in this order; for example, subtitle[1]
		// is "SubtitleNarator".
		string[] speakers = { "Blue", "Narator", "Yellow", "Dwarf", "King", "Thomas" };
		subtitles.subtitle = new SpriteText[speakers.Length];
		for (int i = 0; i < speakers.Length; i++)
			subtitles.subtitle[i] = Build.Text("Subtitle" + speakers[i], root);
		Overlays(root);
	}

	static void LoadingScene()
	{
		GameObject root = Build.Object("LoadingRoot");
		Loading loading = Build.Add<Loading>("Loading", root);
		loading.bgLoading = Build.Sprite("LoadingBackground", root);
		loading.imageLoading = Build.Sprite("LoadingImage", root, null, 0f);
		loading.barLoading = Build.Control<UIProgressBar>("LoadingBar", root);
		// The bar's sprite starts with alpha 0, so it is fully transparent.
		Build.Add<PackedSprite>("LoadingBarSprite", loading.barLoading.gameObject).SetColor(new Color(1f, 1f, 1f, 0f));
	}

	static void MainMenuScene()
	{
		GameObject root = Build.Object("MainMenuRoot");
		Build.Pool(root);
		// The menu is built after the pool, and its fields are filled before the pop-up classes
		// wire it.
		MainMenu menu = Build.Add<MainMenu>("MainMenu", root);
		menu.defaultHolder = Build.Object("DefaultHolder", root);
		menu.interfaceHolder = Build.Object("InterfaceHolder", root);
		menu.title = Build.Button("Title", menu.defaultHolder);
		// This sets the title 200 units above its holder's origin.
		menu.title.transform.localPosition = new Vector3(0f, 200f, 0f);
		menu.userNameText = Build.Text("UserNameText", menu.interfaceHolder);
		menu.demoSprite = Build.Object("DemoSprite", root);
		Build.Button("Play_Button_MainMenu", menu.interfaceHolder, "Play");
		Build.Button("Options_Button_MainMenu", menu.interfaceHolder, "Options");
		Build.Button("Exit_Button_MainMenu", menu.interfaceHolder, "Exit");
		Build.Button("Achievement_Button_MainMenu", menu.interfaceHolder, "Extra");
		Build.Button("ChangePlayer_Button", menu.interfaceHolder, "Change player");
		ProfilePopUps.Wire(menu);
		OptionPopUps.Wire(menu);
		PlayPopUps.Wire(menu);
		Overlays(root);
	}
}
