using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Levels 35 to 45, each entered from the world map by a player whose game has it open, and the
/// ending. 35 to 40 are the snowy pass, each with a night in its day and night list: 35 mana
/// flowers by night and a house, 36 a troll in front of the gold, 37 a poisoned sawmill and the
/// wizard, 38 a fairy's hidden trees and gold past the mud, 39 a goblin camp, 40 a broken bridge
/// and a stone seller. 41 to 45 are forest again: 41 a witch by the house site and a camp to
/// upgrade, 42 another troll before a stone and gold rock, 43 gold behind a closed portal (key O),
/// 44 a gold foundry, 45 the airship that four workers finish together. Winning 45 plays the
/// ending movie, then the main menu.
/// </summary>
public class LevelsThirtyFiveToFortyFiveJobTests
{
	// The dialog skipped and the start click: none of these levels has a notification or a tutorial.
	const string Start = "click DialogSkip\nwait 3\nmouse\nwait 2\n";
	const string Win45 = "click AirShip1\nwait 15\nclick DirectFood\nwait 12\n";

	static string Run(int level, string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(level) + Start + commands, data ?? HostRun.AtLevel(level));
	}

	[Theory]
	[InlineData(35, "click DirectFlowerMana\nclick DirectSmallFood\nclick DirectWood\nclick DirectStone\nclick DirectGold\nwait 10\nclick House\nclick DirectFlowerMana\nwait 15\n")]
	[InlineData(36, "click DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nclick TrollButton\nwait 16\nclick DirectGold\nwait 10\n")]
	[InlineData(37, "click DirectMana\nclick DirectWood\nwait 8\nclick Wood1\nwait 14\n")]
	[InlineData(38, "click DirectSmallFood\nclick DirectSmallFood#1\nclick DirectSmallFood#2\nwait 10\nclick FairyButton\nwait 14\n"
		+ "click BlockWood\nclick BlockWood#1\nclick DirectGold\nwait 22\n")]
	[InlineData(39, "click CampVillian\nclick DirectStone\nwait 16\n")]
	[InlineData(40, "click DirectSmallFood\nclick DirectSmallFood#1\nclick DirectWood\nwait 10\nclick BlockBridge\nwait 12\nclick DirectGold\nwait 10\n"
		+ "click SellerButtonStone\nwait 12\n")]
	[InlineData(41, "click Worker1\nclick House\nwait 15\n")]
	[InlineData(42, "click DirectFood\nclick DirectSmallFood\nwait 8\nclick TrollButton\nwait 16\nclick BlockStoneGold\nwait 10\n")]
	[InlineData(43, "click DirectWood\nkey O\nwait 1\nclick DirectGold\nwait 12\n")]
	[InlineData(44, "click DirectSmallFood\nclick DirectStone\nclick DirectWood\nwait 10\nclick Gold\nwait 20\nclick DirectAutoGold\nwait 8\n")]
	[InlineData(45, Win45)]
	public void ALevelIsWonByItsTasksAndOpensTheNext(int level, string commands)
	{
		string data = HostRun.AtLevel(level);
		string output = Run(level, commands + "screen\nclick Continue\nwait 5\n", data);
		string statistic = HostRun.Screens(output).Last();
		Assert.Contains("StatisticTime", statistic);
		Assert.DoesNotContain("TaskSlot1\n", statistic);
		Assert.DoesNotContain("TaskSlot2\n", statistic);
		Assert.Contains("\"openedLevel\": " + Math.Min(level + 1, 45) + ",", File.ReadAllText(Path.Combine(data, "save0.dat")));
		// After the last level Continue leads to the ending's movie instead of the world map.
		Assert.Contains(level < 45 ? "[unity] scene WorldMap loaded" : "[unity] scene Movie loaded", output.Substring(output.IndexOf("tap Continue")));
	}

	[Fact]
	public void TheFedTrollOfLevelThirtySixWalksOffAndOpensTheWayToTheGold()
	{
		string output = Run(36, "click DirectGold\nwait 0.3\nscreen\nclick DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nclick TrollButton\nwait 16\n"
			+ "click DirectGold\nwait 0.3\nscreen\n");
		string[] screens = HostRun.Screens(output);
		string fed = output.Substring(output.IndexOf("tap TrollButton"));
		Assert.Contains("PathNameText \"The path is blocked\"", screens[0]);
		Assert.Contains("[audio] sound clickTroll plays", fed);
		Assert.Contains("[audio] sound trollStep", fed);
		Assert.Contains("\n  TrollButton [disabled]\n", screens[1]);
		Assert.DoesNotContain("The path is blocked", screens[1]);
		Assert.Contains("\n  Queue\n", screens[1]); // the gold waits for a worker
	}

	[Fact]
	public void OnLevelFortyFiveTheAirshipWaitsForAllFourWorkersBeforeTheyWorkOnIt()
	{
		// One worker goes for food first; the other three wait at the airship until he comes.
		string[] screens = HostRun.Screens(Run(45, "click DirectFood\nclick AirShip1\nwait 3\nscreen\nwait 9\nscreen\nwait 12\nscreen\n"));
		Assert.Contains("\n  AirShip1\n", screens[0]);
		Assert.Contains("StoneValueText \"0\"", screens[0]); // the upgrade took 150 stone and 100 gold
		Assert.Contains("FoodValueText \"0\"", screens[0]);
		Assert.DoesNotContain("BuildingProgressBar [", screens[0]);
		Assert.Contains("FoodValueText \"5\"", screens[1]);
		Assert.Contains("BuildingProgressBar [", screens[1]);
		Assert.Contains("\n  AirShip2\n", screens[2]);
		Assert.Contains("TaskSlot1 [disabled]", screens[2]);
	}

	[Fact]
	public void WinningLevelFortyFivePlaysTheEndingWithItsSubtitlesThenTheMainMenu()
	{
		string data = HostRun.AtLevel(45);
		string output = Run(45, Win45 + "click Continue\nwait 3\nscreen\nwait 5\nscreen\nwait 3\nscreen\nclick SkipAll\nwait 8\n", data);
		string[] screens = HostRun.Screens(output);
		string ending = output.Substring(output.IndexOf("tap Continue"));
		Assert.Contains("[video] Ending plays", ending);
		Assert.Contains("SubtitleNarator \"The valley is safe again.\"", screens[0]);
		Assert.Contains("SubtitleKing \"Thank you for saving the prince.\"", screens[1]);
		Assert.DoesNotContain("Thank you for saving the prince.", screens[2]); // the last line fades out
		int menu = ending.IndexOf("[unity] scene MainMenu loaded");
		Assert.True(menu > ending.IndexOf("tap SkipAll") && ending.IndexOf("[unity] scene Loading loaded") < menu, output);
		Assert.DoesNotContain("scene WorldMap", ending);
		Assert.Contains("\"levelNow\": 45,", File.ReadAllText(Path.Combine(data, "save0.dat")));
	}
}
