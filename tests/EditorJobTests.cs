/*
 * Opens the level editor from the world map's editor dot and works it through clicks, pointer
 * moves and typed values. The first test places, moves and edits items through the panels and
 * checks the saved lines in the dump that follows. The second plays the edited stage to a win,
 * checks that the save's progress does not move, and checks that Continue returns to the editor
 * with the shipped layout.
 */
using System.IO;
using Xunit;

/// <summary>The level editor, reached through the world map's editor dot; it edits level 1's layout.</summary>
public class EditorJobTests
{
	const string ToEditor = HostRun.ToWorldMap + "click LevelEditor\nwait 6\n";

	[Fact]
	public void ThePanelsPlaceItemsMoveThemAndSetTheirValues()
	{
		// Judging by the expected saves, the pointer maps to world x and z at 1.5 pixels a unit
		// around (800, 450): (1200, 450) lands at x 266.7, z 0, and (400, 300) at x -266.7, z
		// -100.
		string[] screens = HostRun.Screens(HostRun.Run(ToEditor
			+ "click DirectWood#1\npointer 1200 450\nclick DirectWood#1\n"
			+ "click EditorMenu\nclick ResourcesButton\nclick NewSmallFood\npointer 400 300\nclick DirectSmallFood\n"
			+ "click BuildingsButton\nclick NewBaseCamp\npointer 1200 600\nclick Worker1\n"
			+ "click SpawnWorker\npointer 1200 700\nclick WorkerButton\n"
			+ "click EditorMenu\nclick EditBlock\nclick DirectWood#1\nclick NeedFood\ntype 2\nclick Gives\ntype 4\nclick Hidden\ntype 1\nclick BlockDone\n"
			+ "click EditorMenu\nclick SetMaxUpgrade\nclick Worker1\nclick MaxUpgrade\ntype 3\nclick MaxUpgradeDone\n"
			+ "click EditorMenu\nclick EditObjective\nclick DirectSmallFood\nclick ObjectiveNumber\ntype 1\nclick ObjectiveDone\n"
			+ "click EditorMenu\nclick SetWorkerStatus\nclick WorkerButton\nclick Trapped\nclick WorkerStatusDone\nscreen\n"));
		// NeedFood 2, Gives 4 and Hidden 1, typed while DirectWood#1 was chosen, come back as 2
		// food, gives 4+1 and hidden True.
		Assert.Contains("  saved Resource DirectWood at (266.7, 0.0, 0.0): needs 1 worker, 2 food, 0 wood, 0 gold, 0 stone, 0 mana; gives 4+1; poison 0, hidden True,", screens[0]);
		Assert.Contains("  saved Resource DirectSmallFood at (-266.7, 0.0, -100.0): needs 1 worker, 0 food, 0 wood, 0 gold, 0 stone, 0 mana; gives 3+1; poison 0, hidden False, max upgrade 1, objective 1,", screens[0]);
		Assert.Contains("  saved Building Worker1 at (266.7, 0.0, 100.0): needs 1 worker, 0 food, 0 wood, 0 gold, 0 stone, 0 mana; gives 1+1; poison 0, hidden False, max upgrade 3,", screens[0]);
		Assert.Contains("  saved Worker Worker at (266.7, 0.0, 166.7): needs 1 worker, 0 food, 0 wood, 0 gold, 0 stone, 10 mana; gives 1+1; poison 0, hidden False, max upgrade 1, objective 0, Trapped", screens[0]);
		// The shipped worker at (-300, -100), which DataTests reads as editor[5], is still saved
		// beside the spawned one.
		Assert.Contains("  saved Worker Worker at (-300.0, 0.0, -100.0):", screens[0]);
	}

	[Fact]
	public void PlayRunsTheEditedStageWithoutAMedalAndContinueGoesBackToEditing()
	{
		string data = HostRun.NewDataFolder();
		// FoodValue 20, typed before PlayMode, has to show in the played stage's first dump.
		string[] screens = HostRun.Screens(HostRun.Run(ToEditor + "click FoodValue\ntype 20\nclick PlayMode\nwait 2\nscreen\nmouse\nwait 2\n"
			+ "click DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nclick DirectWood\nclick DirectWood#1\nwait 20\nscreen\nclick Continue\nwait 3\nscreen\n", data));
		Assert.Contains("FoodValueText \"20\"", screens[0]);
		Assert.Contains("\"Click to start\"", screens[0]);
		Assert.Contains("StatisticTime \"4:", screens[1]);
		// openedLevel stays at 1, so a win on the edited stage opens no level, unlike level 1's
		// own win, which writes 2.
		Assert.Contains("\"openedLevel\": 1,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.DoesNotContain("StatisticTime", screens[2]);
		Assert.Contains("PlayModeText \"Play\"", screens[2]);
		Assert.Contains("FoodValueText \"0\"", screens[2]); // the shipped layout again
	}
}
