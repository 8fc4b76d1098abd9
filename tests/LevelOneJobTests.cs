/*
 * Plays level 1 through scripted clicks, mouse presses, waits and screen dumps, checking the
 * dialog, the tutorial question, gathering, task slots, medals and saved progress. Gather sends
 * the worker to two bushes and two trees, and the win tests rely on it meeting both objectives.
 * Save reads save0.dat from a run's data folder, so the tests that read it create their own
 * folder.
 */
using System.IO;
using Xunit;

/// <summary>Level 1, entered from the world map by a new player "Alice" in time mode.</summary>
public class LevelOneJobTests
{
	/// <summary>
	/// Two bushes at 3 food each give the 6 food of TaskSlot1, and two trees at 5 wood each the 10
	/// wood of TaskSlot2.
	/// </summary>
	const string Gather = "click DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nclick DirectWood\nclick DirectWood#1\nwait 20\n";

	static string Save(string data)
	{
		return File.ReadAllText(Path.Combine(data, "save0.dat"));
	}

	[Fact]
	public void TheDialogPlaysThenClickToStartThenTheTutorialQuestion()
	{
		// Each mouse press, Skip and tutorial button has its own dump, so screens[0] to screens[7]
		// follow the dialog lines, the start prompt, the question and the tutorial steps in order.
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToLevelOne + "wait 1\nmouse\nscreen\nmouse\nwait 1\nscreen\nwait 8\nmouse\nwait 1\nscreen\nclick DialogSkip\nwait 3\nscreen\n"
			+ "mouse\nwait 2\nscreen\nclick TutoYes\nwait 1\nscreen\nclick TutoOK\nwait 1\nscreen\nclick TutoSkip\nwait 5\nscreen\n"));
		Assert.Contains("TextOtherLabel \"Giselle! The goblins took the prince.\"", screens[0]);
		Assert.Contains("TextGiselleLabel \"Then", screens[1]);
		Assert.Contains("TextOtherLabel \"My workers are ready.\"", screens[2]); // a line typed to its end: one click goes on
		Assert.Contains("\"Click to start\"", screens[3]);
		Assert.DoesNotContain("TextOtherLabel", screens[3]);
		Assert.Contains("\"Play the tutorial?\"", screens[4]);
		Assert.DoesNotContain("\"Click to start\"", screens[4]);
		Assert.Contains("\"Welcome! Click the berry bush to send your worker for food.\"", screens[5]);
		Assert.Contains("\"Now click a tree to gather wood.\"", screens[6]);
		Assert.DoesNotContain("TutoText", screens[7]);
		Assert.DoesNotContain("TimerText \"5:00\"", screens[7]); // the start click started the timer
	}

	[Fact]
	public void SkipDuringTheNextLinesPortraitFadeEndsTheDialog()
	{
		// Two quick presses move on to the next line, whose portrait is still fading when Skip is
		// clicked; 0.3 seconds later the dialog must be gone.
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToLevelOne + "wait 1\nmouse\nmouse\nclick DialogSkip\nwait 0.3\nscreen\n"));
		Assert.DoesNotContain("DialogSkip", screens[0]);
	}

	[Fact]
	public void NoSkipsTheTutorialForGoodAndTheTimerRuns()
	{
		string data = HostRun.NewDataFolder();
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "wait 10\nscreen\n", data));
		Assert.DoesNotContain("Play the tutorial?", screens[0]);
		// A "4:4" prefix matches 4:40 to 4:49, so more than ten seconds have run off the 5:00
		// timer by this dump.
		Assert.Contains("TimerText \"4:4", screens[0]);
		Assert.Contains("\"skipTutorial\": true", Save(data));
	}

	[Fact]
	public void AWorkerGathersABushThatRegrowsAndATree()
	{
		// The growing bush (DirectSmallFood#2) takes no click; grown back, it is picked again.
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "click DirectSmallFood\nwait 4\nscreen\nclick DirectSmallFood#2\nwait 4\nscreen\nwait 14\nscreen\n"
			+ "click DirectWood\nclick DirectSmallFood#2\nwait 18\nscreen\n"));
		// One bush gives 3 food; the click on the regrowing #2 adds nothing, 14 seconds later its
		// countdown text is gone, and the last pass over it brings food to 6 beside the tree's 5
		// wood.
		Assert.Contains("FoodValueText \"3\"", screens[0]);
		Assert.Contains("NoticeText \"+3\"", screens[0]);
		Assert.Contains("DirectSmallFood0Text", screens[0]); // the picked bush grows again
		Assert.Contains("FoodValueText \"3\"", screens[1]);
		Assert.DoesNotContain("DirectSmallFood0Text", screens[2]);
		Assert.Contains("WoodValueText \"5\"", screens[3]);
		Assert.Contains("FoodValueText \"6\"", screens[3]);
	}

	[Fact]
	public void TheTaskSlotsShowTheObjectivesAndTickOffWhenMet()
	{
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "screen\nclick DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nscreen\n"));
		// A slot names its objective with the amount, and a met objective's slot is dumped as
		// disabled, so after two bushes (6 food) slot 1 is off and slot 2 is not.
		Assert.Contains("TaskSlot1Text \"Collect food (6)\"", screens[0]);
		Assert.Contains("TaskSlot2Text \"Collect wood (10)\"", screens[0]);
		Assert.DoesNotContain("TaskSlot3", screens[0]);
		Assert.DoesNotContain("TaskSlot1 [disabled]", screens[0]);
		Assert.Contains("TaskSlot1 [disabled]", screens[1]);
		Assert.DoesNotContain("TaskSlot2 [disabled]", screens[1]);
	}

	[Fact]
	public void AWinShowsTheMedalSavesItAndContinueOpensTheNextLevel()
	{
		string data = HostRun.NewDataFolder();
		string output = HostRun.Run(HostRun.ToPlay + Gather + "screen\nclick Continue\nwait 5\nclick LevelDot2\n", data);
		string statistic = HostRun.Screens(output)[0];
		// A quick win shows a StatisticTime starting with "4:" and gold; the same gathering after
		// 160 more seconds gets silver in the next test.
		Assert.Contains("StatisticTime \"4:", statistic);
		Assert.Contains("\n  MedalGold\n", statistic);
		Assert.DoesNotContain("MedalSilver", statistic);
		// openedLevel 2 unlocks level 2; the world map loaded after the Continue tap must show
		// level 1's gold mark, and the LevelDot2 tap must log chooseLevel.
		Assert.Contains("\"openedLevel\": 2,", Save(data));
		int map = output.LastIndexOf("[unity] scene WorldMap loaded");
		Assert.True(map > output.IndexOf("tap Continue"), output);
		Assert.Contains("LevelStat1 shows level_gold", output.Substring(map));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot2")));
	}

	[Fact]
	public void ASlowWinIsSilverAndReplayStartsTheLevelAgain()
	{
		string output = HostRun.Run(HostRun.ToPlay + "wait 160\n" + Gather + "screen\nclick Replay\nwait 5\n");
		Assert.Contains("\n  MedalSilver\n", HostRun.Screens(output)[0]);
		// The Leveling scene has to load again after the Replay tap.
		Assert.True(output.LastIndexOf("[unity] scene Leveling loaded") > output.IndexOf("tap Replay"), output);
	}

	[Fact]
	public void AnAchievementPopsUpWhenEarnedAndIsSavedWithTheProfile()
	{
		string data = HostRun.NewDataFolder();
		// The achievement's popup is expected in the dump after 51 seconds; after the win,
		// save0.dat must hold 33_SlowMo as 1, and the main menu's Extra must show it as earned.
		string output = HostRun.Run(HostRun.ToPlay + "wait 51\nscreen\nwait 3\n" + Gather + "click Continue\nwait 5\n"
			+ "click MenuButton\nwait 3\nclick Achievement_Button_MainMenu\nwait 1\nscreen\n", data);
		Assert.Contains("Text1Text \"Slow the timer down\"", HostRun.Screens(output)[0]);
		Assert.Contains("\"33_SlowMo\": 1", Save(data));
		Assert.Contains("\"Slow the timer down (earned)\"", HostRun.Screens(output)[1]); // the main menu's Extra
	}
}
