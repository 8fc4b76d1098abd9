using UnityEngine;

/// <summary>
/// The level editor's panels and their buttons in the "Leveling" scene, wired to LevelEditor's
/// methods as the scene's inspector would wire them. Each panel is shown at its local origin; the
/// left panel is put away to the left, the resource and building panels upwards, and the panels
/// that set the picked item's values to the right, as LevelEditor's sign tests read them. The
/// buttons that make an item carry the name that SpawnResource or SpawnBuilding looks for, after
/// "New" (so a button is never taken for the stage item it makes).
/// </summary>
public static class EditorPanels
{
	static readonly string[] ResourceButtons = {
		"BlockCastle", "BlockBoat", "BlockStoneSeller", "BlockFoodSeller", "BlockWoodSeller", "BlockGoldSeller",
		"DirectJewel1", "DirectJewel2", "DirectJewel3", "DirectJewel4", "DirectFood", "DirectGold", "DirectWood",
		"DirectStone", "DirectMana", "BlockWoodStone3", "BlockWoodStone2", "BlockWoodStone", "BlockWood",
		"BlockStoneGold3", "BlockStoneGold2", "BlockStoneGold", "BlockStone2", "BlockStone", "BlockRock3",
		"BlockRock2", "BlockRock", "BlockBridge0", "BlockBridge9", "BlockBridge8", "BlockBridge7", "BlockBridge6",
		"BlockBridge5", "BlockBridge4", "BlockBridge3", "BlockBridge2", "BlockBridge", "BlockRoad2", "BlockRoad",
		"BigFood", "SmallFood", "ManaFlower2", "ManaFlower", "BlockBigStone", "BlockBigGold", "BlockMud",
		"BlockFairyBlue", "BlockFairyGreen", "BlockFairyOrange", "BlockFairyPurple", "BlockFairyRed",
		"BlockFairyWhite", "BlockFairyYellow", "BlockTroll", "TeleportOff", "Teleport" };
	static readonly string[] BuildingButtons = {
		"AirShip", "BaseCamp", "House", "Sawmill", "WindMill", "Tower", "Market", "WitchCamp", "CampVillian",
		"FoundryGold", "ManaWell", "QuarryStone" };
	static readonly string[] BlockFields = {
		"NeedWorker", "NeedFood", "NeedWood", "NeedGold", "NeedStone", "NeedMana", "Gives", "Gives2", "Poison", "Hidden" };

	public static void Wire(LevelEditor editor, GameObject stage)
	{
		Button("EditorMenu", stage, obj => editor.BringInLeftPanel());
		Button("PauseEditor", stage, obj => editor.PausePressed());

		editor.leftPanel = Panel("LeftPanel", stage, new Vector3(-400f, 0f, 0f));
		GameObject left = editor.leftPanel.gameObject;
		Button("ResourcesButton", left, obj => editor.CallOrDismissPanelResource());
		Button("BuildingsButton", left, obj => editor.CallOrDismissPanelBuilding());
		Button("SpawnWorker", left, obj => editor.SpawnWorker());
		Button("SpawnWizard", left, obj => editor.SpawnWizard());
		Button("SpawnGoblin", left, obj => editor.SpawnGoblin());
		Button("SpawnWitch", left, obj => editor.SpawnWitch());
		Button("EditBlock", left, obj => editor.EditBlock());
		Button("SetWorkerStatus", left, obj => editor.SetWorkerStatus());
		Button("SetMaxUpgrade", left, obj => editor.SetMaxUpgrade());
		Button("EditObjective", left, obj => editor.EditObjective());
		Button("CloseLeftPanel", left, obj => editor.DismissLeftPanel());

		editor.resourcePanel = Panel("ResourcePanel", stage, new Vector3(0f, 400f, 0f));
		foreach (string name in ResourceButtons)
			Button("New" + name, editor.resourcePanel.gameObject, editor.SpawnResource);
		editor.buildingPanel = Panel("BuildingPanel", stage, new Vector3(0f, 400f, 0f));
		foreach (string name in BuildingButtons)
			Button("New" + name, editor.buildingPanel.gameObject, editor.SpawnBuilding);

		editor.blockPanel = Panel("BlockPanel", stage, new Vector3(400f, 0f, 0f));
		foreach (string name in BlockFields)
			Field(name, editor.blockPanel.gameObject, editor.SetBlockValue);
		Button("BlockDone", editor.blockPanel.gameObject, obj => editor.DismissBlockNeed());
		editor.workerStatusPanel = Panel("WorkerStatusPanel", stage, new Vector3(400f, 0f, 0f));
		foreach (string name in new[] { "Idle", "Trapped" })
			Button(name, editor.workerStatusPanel.gameObject, editor.SetWorkerStatusValue);
		Button("WorkerStatusDone", editor.workerStatusPanel.gameObject, obj => editor.DismissWorkerStatus());
		editor.maxUpgradePanel = Panel("MaxUpgradePanel", stage, new Vector3(400f, 0f, 0f));
		Field("MaxUpgrade", editor.maxUpgradePanel.gameObject, editor.SetMaxUpgradeValue);
		Button("MaxUpgradeDone", editor.maxUpgradePanel.gameObject, obj => editor.DismissMaxUpgrade());
		editor.editObjectivePanel = Panel("EditObjectivePanel", stage, new Vector3(400f, 0f, 0f));
		Field("ObjectiveNumber", editor.editObjectivePanel.gameObject, editor.SetObjectiveValue);
		Button("ObjectiveDone", editor.editObjectivePanel.gameObject, obj => editor.DismissEditObjective());
	}

	// A panel that starts put away.
	static UIPanel Panel(string name, GameObject stage, Vector3 outPosition)
	{
		UIPanel panel = Build.Add<UIPanel>(name, stage);
		panel.inPosition = Vector3.zero;
		panel.outPosition = outPosition;
		panel.transform.localPosition = outPosition;
		return panel;
	}

	static void Button(string name, GameObject parent, EZValueChangedDelegate action)
	{
		Build.Button(name, parent).SetValueChangedDelegate(action);
	}

	static void Field(string name, GameObject parent, EZKeyboardCommitDelegate commit)
	{
		Build.Control<UITextField>(name, parent).SetCommitDelegate(commit);
	}
}
