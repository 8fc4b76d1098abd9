using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The "Leveling" scene that Loading adds for a level: the stage with its editor, the level's
/// interface and singletons, the cameras; and the prefabs a level loads or spawns (characters,
/// resources, buildings, the dialog, the tutorial, the notices, Statistic).
/// </summary>
public static class LevelingScene
{
	static readonly string[] Kinds = { "Food", "Wood", "Gold", "Stone", "Mana" };

	public static void Register()
	{
		Engine.RegisterScene("Leveling", Scene);
		ResourcePrefabs.Register();
		BuildingPrefabs.Register();
		CharacterPrefabs.Register();
		NoticePrefabs.Register();
		PowerUpPrefabs.Register();
		Build.Prefab("Worker", WorkerPrefab);
		Build.Prefab("LevelEditor/Queue", () => Build.Button("Queue", null).gameObject.AddComponent<MeshRenderer>().gameObject);
		Build.Prefab("LevelEditor/ClickToStart", ClickToStartPrefab);
		Build.Prefab("LevelEditor/UpgradeStarHolder", UpgradeStarHolderPrefab);
		Build.Prefab("LevelEditor/WrongMark", () => Build.Button("WrongMark", null).gameObject.AddComponent<MeshRenderer>().gameObject);
		Build.Prefab("System/Dialog", DialogPrefab);
		Build.Prefab("Level/NoticeObject", NoticeObjectPrefab);
		Build.Prefab("Level/Statistic", StatisticPrefab);
		Build.Prefab("Level/TutoGame", TutoGamePrefab);
		Build.Prefab("Level/TutoHolder", TutoHolderPrefab);
		Build.Prefab("Level/Pause", PausePrefab);
		Build.Prefab("Level/RestartGame", () =>
		{
			RestartGame restart = Build.Add<RestartGame>("RestartGame");
			Question(restart.gameObject, "Restart the level?", "Restart", out restart.yesBtn, out restart.noBtn);
			return restart.gameObject;
		});
		Build.Prefab("Level/ToWorldMap", () =>
		{
			ToWorldMap map = Build.Add<ToWorldMap>("ToWorldMap");
			Question(map.gameObject, "Back to the world map?", "Map", out map.yesBtn, out map.noBtn);
			return map.gameObject;
		});
		Build.Prefab("Level/MenuTips", MenuTipsPrefab);
	}

	/// <summary>A stage item: a button with its collider and the block's rules.</summary>
	internal static BlockBehaviour Block(string name, string tag)
	{
		UIButton item = Build.Button(name, null);
		item.gameObject.tag = tag;
		// The button's sprite is the item's highlight: clear at rest, the hints (blinks) fade it in.
		item.SetColor(new Color(1f, 1f, 1f, 0f));
		item.gameObject.AddComponent<MeshRenderer>();
		item.gameObject.AddComponent<DraggingMover>();
		return item.gameObject.AddComponent<BlockBehaviour>();
	}

	/// <summary>
	/// A resource: a stage item with its timer bar (hidden: a hover shows a growing bush's, the work
	/// on the big stone wall shows the wall's) and its Objective marker. Its footprint on the walk
	/// grid is ResourcePrefabs' to give.
	/// </summary>
	internal static GameObject Resource(string name, string tag)
	{
		BlockBehaviour block = Block(name, tag);
		ResourceDummy resource = block.gameObject.AddComponent<ResourceDummy>();
		resource.progressBarResource = Build.Control<UIProgressBar>("ProgressBar", block.gameObject);
		resource.progressBarResource.Hide(true);
		Build.Object("Objective", block.gameObject);
		return block.gameObject;
	}

	/// <summary>The worker: its model with the clips it plays, tools, bar, button and walker.</summary>
	static GameObject WorkerPrefab()
	{
		GameObject root = Build.Object("Worker");
		root.AddComponent<Seeker>();
		CharacterBehavior character = root.AddComponent<CharacterBehavior>();
		root.AddComponent<AIPathMod>();
		root.AddComponent<TeleportBehave>();
		root.AddComponent<DraggingMover>();
		// The model's scale, which a teleport shrinks to 1 and gives back (CharacterBehavior.Teleport),
		// and the body that meets the triggers on the ground (mud, teleports): 8 units across the scale.
		root.transform.localScale = new Vector3(4f, 4f, 4f);
		root.AddComponent<CharacterController>().radius = 2f;
		// The dust is the first emitter under the root: the sparkles of work hang under the model.
		Build.Add<ParticleEmitter>("Dust", root);
		GameObject model = Build.Object("Model", root);
		model.AddComponent<Animation>();
		character.characterSkin = model.AddComponent<SkinnedMeshRenderer>();
		character.animationSfx = Build.Add<Animation>("Sfx", root);
		character.progressBar = Build.Control<UIProgressBar>("WorkerProgressBar", root);
		// The tools in the hands, shown by name while working (axe: wood and mana; sickle: stone,
		// rock and gold; hammer: repairs and buildings) and the sack (karung) carrying a load home.
		character.tool = new MeshRenderer[0];
		character.toolSkinned = new[] { Tool("axe", model), Tool("sickle", model), Tool("hammer", model), Tool("karung", model) };
		// The button that the editor's spawn wires is the first one under the root.
		character.buttonProcessItem = Build.Button("WorkerButton", root);
		character.charShadow = Build.Button("Shadow", root);
		return root;
	}

	static SkinnedMeshRenderer Tool(string name, GameObject model)
	{
		SkinnedMeshRenderer tool = Build.Add<SkinnedMeshRenderer>(name, model);
		tool.enabled = false;
		return tool;
	}

	static GameObject UpgradeStarHolderPrefab()
	{
		UpgradeStarNotice holder = Build.Add<UpgradeStarNotice>("UpgradeStarHolder");
		holder.stars = new[] { Build.Add<PackedSprite>("Star1", holder.gameObject), Build.Add<PackedSprite>("Star2", holder.gameObject), Build.Add<PackedSprite>("Star3", holder.gameObject) };
		return holder.gameObject;
	}

	static GameObject ClickToStartPrefab()
	{
		UIButton click = Build.Button("ClickToStart", null);
		Build.Button("ClickToStartLabel", click.gameObject, "Click to start");
		return click.gameObject;
	}

	/// <summary>The levels' dialogs, their lines keys of the text table.</summary>
	static GameObject DialogPrefab()
	{
		Dialog dialog = Build.Add<Dialog>("Dialog");
		GameObject root = dialog.gameObject;
		dialog.textOther = Build.Add<Typewriter>("TextOther", root);
		Build.Text("TextOtherLabel", dialog.textOther.gameObject);
		dialog.textGiselle = Build.Add<Typewriter>("TextGiselle", root);
		Build.Text("TextGiselleLabel", dialog.textGiselle.gameObject);
		dialog.spawnNotifications = NoticePrefabs.Notifications();
		dialog.blackStrip = new[] { Build.Sprite("BlackStripUp", root), Build.Sprite("BlackStripDown", root) };
		dialog.bgBlend = Build.Button("DialogBlend", root);
		dialog.btnSkip = Build.Button("DialogSkip", root, "Skip");
		dialog.btnSkip.Hide(true);
		dialog.charGiselle = new[] { Build.Button("Giselle", root) };
		dialog.charDwarf = new[] { Build.Button("Dwarf", root) };
		dialog.charWizard = new[] { Build.Button("Wizard", root) };
		dialog.bgDialog = new[] { Build.Button("DialogBox", root) };
		dialog.allDialog = new List<AllDialog>
		{
			new AllDialog
			{
				dialogName = "Level 1",
				conversation = new List<Conversation>
				{
					new Conversation { characterTalk = CharacterTalk.Dwarf, text = "Dialog1_1" },
					new Conversation { characterTalk = CharacterTalk.Giselle, text = "Dialog1_2" },
					new Conversation { characterTalk = CharacterTalk.Dwarf, text = "Dialog1_3" },
				},
			},
		};
		// Levels 2 to 45: the dwarf, then Giselle.
		for (int level = 2; level <= 45; level++)
			dialog.allDialog.Add(new AllDialog
			{
				dialogName = "Level " + level,
				conversation = new List<Conversation>
				{
					new Conversation { characterTalk = CharacterTalk.Dwarf, text = "Dialog" + level + "_1" },
					new Conversation { characterTalk = CharacterTalk.Giselle, text = "Dialog" + level + "_2" },
				},
			});
		return root;
	}

	static GameObject NoticeObjectPrefab()
	{
		NoticeObject notice = Build.Add<NoticeObject>("NoticeObject");
		notice.noticeObject = new UIButton[Kinds.Length];
		for (int i = 0; i < Kinds.Length; i++)
			notice.noticeObject[i] = Build.Button("Notice" + Kinds[i], notice.gameObject);
		notice.textToDisplay = Build.Text("NoticeText", notice.gameObject);
		notice.gameObject.AddComponent<Animation>();
		return notice.gameObject;
	}

	static GameObject StatisticPrefab()
	{
		Statistic statistic = Build.Add<Statistic>("Statistic");
		GameObject root = statistic.gameObject;
		statistic.timeText = Build.Text("StatisticTime", root);
		statistic.medals = new[] { Build.Add<PackedSprite>("MedalBronze", root), Build.Add<PackedSprite>("MedalSilver", root), Build.Add<PackedSprite>("MedalGold", root) };
		statistic.continueBtn = Build.Button("Continue", root, "Continue");
		statistic.replayBtn = Build.Button("Replay", root, "Replay");
		return root;
	}

	static GameObject TutoGamePrefab()
	{
		TutoGame tuto = Build.Add<TutoGame>("TutoGame");
		Question(tuto.gameObject, "Play the tutorial?", "Tuto", out tuto.yesBtn, out tuto.noBtn);
		return tuto.gameObject;
	}

	/// <summary>PauseGame tells its buttons apart by name: Resume, Restart, Map, and Options.</summary>
	static GameObject PausePrefab()
	{
		PauseGame pause = Build.Add<PauseGame>("Pause");
		GameObject root = pause.gameObject;
		Build.Text("PauseTitle", root, "Pause");
		pause.resumeButton = Build.Button("Resume", root, "Resume");
		pause.restartButton = Build.Button("Restart", root, "Restart");
		pause.optionsButton = Build.Button("PauseOptions", root, "Options");
		pause.mapButton = Build.Button("Map", root, "Map");
		pause.spawnToRestart = Build.Template("Level/RestartGame");
		pause.spawnToWorldMap = Build.Template("Level/ToWorldMap");
		pause.spawnToOptions = Build.Template("MainMenu/Options");
		return root;
	}

	/// <summary>A question with Yes and No (RestartGame, ToWorldMap), its buttons named after it.</summary>
	static void Question(GameObject root, string question, string prefix, out UIButton yes, out UIButton no)
	{
		Build.Text(root.name + "Question", root, question);
		yes = Build.Button(prefix + "Yes", root, "Yes");
		no = Build.Button(prefix + "No", root, "No");
	}

	static GameObject MenuTipsPrefab()
	{
		MenuTips tips = Build.Add<MenuTips>("MenuTips");
		GameObject root = tips.gameObject;
		tips.bgLevel = Build.Sprite("TipsBackground", root);
		tips.titleTxt = Build.Text("TipsTitle", root);
		tips.infoTxt = Build.Text("TipsText", root);
		tips.clickBtn = Build.Button("TipsClose", root, "OK");
		return root;
	}

	static GameObject TutoHolderPrefab()
	{
		Tutorial tutorial = Build.Add<Tutorial>("TutoHolder");
		GameObject root = tutorial.gameObject;
		tutorial.arrowTuto = Build.Button("TutoArrow", root);
		tutorial.bgTuto = Build.Button("TutoBackground", root);
		Build.Add<BoxCollider>("TutoBlock1", tutorial.bgTuto.gameObject);
		Build.Add<BoxCollider>("TutoBlock2", tutorial.bgTuto.gameObject);
		tutorial.textTuto = Build.Text("TutoText", root);
		tutorial.okTuto = Build.Button("TutoOK", root, "OK");
		tutorial.skipTuto = Build.Button("TutoSkip", root, "Skip");
		return root;
	}

	/// <summary>
	/// The pop-up of an earned achievement, named after it: its icon and its text, a key of the
	/// text table that the pop-up looks up.
	/// </summary>
	static Transform AchievementTemplate(string name)
	{
		Build.Prefab("Level/Achievement/" + name, () =>
		{
			UIListItem item = Build.Add<UIListItem>(name);
			UIButton icon = Build.Add<UIButton>("IconActive", item.gameObject);
			UIButton text = Build.Button("Text1", item.gameObject, "TROPHY_" + name.Substring(name.IndexOf('_') + 1).ToUpperInvariant() + "_INFO");
			item.layers = new SpriteRoot[] { icon, text };
			return item.gameObject;
		});
		return Build.Template("Level/Achievement/" + name);
	}

	static void Scene()
	{
		GameObject root = Build.Object("LevelingRoot");
		Build.Pool(root);
		Build.Add<Camera>("UI Camera", root);
		// The stage camera looks down on the ground plane and takes in the whole stage.
		Camera stageCam = Build.Add<Camera>("LevelingCamera", root, "Leveling Camera");
		stageCam.transform.position = new Vector3(0f, 100f, 0f);
		stageCam.transform.eulerAngles = new Vector3(90f, 0f, 0f);
		stageCam.orthographicSize = 300f;
		stageCam.gameObject.AddComponent<AddPointMover>().pointMark = Build.Object("PointMark", root).transform;
		// The snow stays off until a snowy level starts (LevelEditor.PlayPressed).
		Build.Add<ParticleEmitter>("SnowParticles", root, "SnowParticles").emit = false;
		Build.Add<AstarPath>("AstarPath", root);
		GameObject checker = Build.Object("AIChecker", root);
		checker.AddComponent<Seeker>();
		checker.AddComponent<AIChecker>().buttonCheckItem = Build.Button("CheckItem", checker);
		TimerBehave timer = Build.Add<TimerBehave>("Timer", root);
		timer.pointer = Build.Object("TimerPointer", timer.gameObject).transform;
		timer.timeText = Build.Text("TimerText", timer.gameObject);
		PowerUpBehave powerUp = Build.Add<PowerUpBehave>("PowerUp", root);
		powerUp.timerPowerUpProgressBar = Build.Control<UIProgressBar>("PowerUpBar", powerUp.gameObject);
		powerUp.powerUpIconHolder = Build.Object("PowerUpIconHolder", powerUp.gameObject);
		powerUp.powerUpBarEffect = Build.Add<PackedSprite>("PowerUpBarEffect", powerUp.gameObject);
		Build.Add<InfoHolder>("InfoHolder", root);

		UserInterface ui = Build.Add<UserInterface>("UserInterface", root);
		GameObject panel = ui.gameObject;
		ui.taskBarPanel = Build.Add<PackedSprite>("TaskBarPanel", panel);
		ui.taskSlot = new UIButton[4];
		for (int i = 0; i < 4; i++)
			ui.taskSlot[i] = Build.Button("TaskSlot" + (i + 1), ui.taskBarPanel.gameObject);
		SpriteText[] labels = new SpriteText[Kinds.Length];
		for (int i = 0; i < Kinds.Length; i++)
			labels[i] = Build.Control<UITextField>(Kinds[i] + "Value", panel, "0").spriteText;
		ui.foodValue = labels[0];
		ui.woodValue = labels[1];
		ui.goldValue = labels[2];
		ui.stoneValue = labels[3];
		ui.manaValue = labels[4];
		ui.dayAndNight = Build.Control<UITextField>("DayAndNight", panel);
		ui.menuPauseBtn = Build.Button("PauseButton", panel, "Pause");
		ui.menuTipsBtn = Build.Button("TipsButton", panel, "Tips");
		ui.bgPatchedMorning = new[] { Build.Sprite("GroundPatch", panel).gameObject };
		ui.bgPatchedNight = new[] { Build.Sprite("GroundPatchNight", panel).gameObject };
		// Night's grounds wait inactive until night comes (LevelEditor.SetDayTime).
		ui.bgPatchedNight[0].SetActive(false);
		ui.spawnNoticeObjectPlus = Build.Template("Level/NoticeObject");
		ui.spawnNoticeObjectMinus = Build.Template("Level/NoticeObject");
		ui.spawnStatistic = Build.Template("Level/Statistic");
		ui.spawnTutoGame = Build.Template("Level/TutoGame");
		ui.spawnTutoHolder = Build.Template("Level/TutoHolder");
		ui.spawnPause = Build.Template("Level/Pause");
		ui.spawnMenuTips = Build.Template("Level/MenuTips");
		ui.spawnEffectWizardCure = Build.Template("Level/WizardCure");
		ui.spawnEffectWitchAttack = Build.Template("Level/WitchLightningAttack");
		ui.spawnEffectMultiplier = Build.Template("Level/EffectMultiplier");
		ui.spawnInformationHolder = NoticePrefabs.InformationHolders();
		ui.spawnNotEnoughHolder = NoticePrefabs.NotEnoughHolders();
		ui.spawnAchievements = SaveStructure.achievement.Keys.Select(AchievementTemplate).ToArray();

		LevelEditor editor = Build.Add<LevelEditor>("LevelEditor", root);
		GameObject stage = editor.gameObject;
		editor.bg = new[] { Build.Sprite("Ground", stage).gameObject, Build.Sprite("GroundCover", stage).gameObject };
		editor.bgNight = new[] { Build.Sprite("GroundNight", stage).gameObject, Build.Sprite("GroundCoverNight", stage).gameObject };
		foreach (GameObject night in editor.bgNight)
			night.SetActive(false);
		EditorPanels.Wire(editor, stage);
		editor.playMode = Build.Button("PlayMode", stage, "Play");
		editor.isometricParent = Build.Object("Isometric", stage);
		editor.resourcesParent = Build.Object("ResourcesParent", editor.isometricParent);
		editor.buildingParent = Build.Object("BuildingParent", editor.isometricParent);
		editor.pathBlockedParent = Build.Object("PathBlocked", stage);
		editor.starNoticeHolder = Build.Object("StarNoticeHolder", stage);
		editor.mainCam = stageCam;
		editor.spawnPathPoint = Build.Template("LevelEditor/PathPoint");
		editor.spawnWrongMark = Build.Template("LevelEditor/WrongMark");
		editor.spawnDirectItem = new[] { "Wood", "Food", "Gold", "Stone" }.Select(kind => Build.Template("LevelEditor/Direct" + kind + "Spawn")).ToArray();
		editor.spawnEffectBomb = Build.Template("LevelEditor/EffectBomb");
		editor.repairPar = Build.Template("LevelEditor/RepairParticle").GetComponent<ParticleEmitter>();
		Scenes.Overlays(root);
	}
}
