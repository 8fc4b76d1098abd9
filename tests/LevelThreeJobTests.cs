using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Level 3, entered from the world map with levels 1 to 3 open: trees cut with the axe, rocks that
/// pay two kinds, and a house and a sawmill that produce.
/// </summary>
public class LevelThreeJobTests
{
	// The dialog skipped, the start click, the tutorial skipped.
	const string Start = "click DialogSkip\nwait 3\nmouse\nwait 2\nclick TutoSkip\nwait 1\n";

	static string Run(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(3) + commands, data ?? HostRun.AtLevel(3));
	}

	// The fill of the bar of the worker at work (0 when nobody is).
	static float Bar(string screen)
	{
		return Regex.Matches(screen, @"WorkerProgressBar \[([^\]]+)\]").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture))
			.Where(value => value < 1f).DefaultIfEmpty(0f).Max();
	}

	[Fact]
	public void TheTutorialStepsComeAtTheStartClick()
	{
		string[] screens = HostRun.Screens(Run("wait 1\nmouse\nscreen\nclick DialogSkip\nwait 3\nscreen\nmouse\nwait 2\nscreen\nclick TutoOK\nwait 1\nscreen\n"
			+ "click TutoOK\nwait 3\nscreen\n"));
		Assert.Contains("TextOtherLabel \"The road goes on through the forest.\"", screens[0]);
		Assert.Contains("\"Click to start\"", screens[1]); // no notification on this level
		Assert.DoesNotContain("NotificationText", screens[1]);
		Assert.Contains("TutoText \"Trees give wood. Rocks with wood or gold in them give two kinds.\"", screens[2]);
		Assert.Contains("TutoText \"A house makes gold and a sawmill makes wood. Pick up what they make.\"", screens[3]);
		Assert.Contains("TimerText \"5:00\"", screens[3]); // the tutorial holds the timer
		Assert.DoesNotContain("TutoText", screens[4]);
		Assert.DoesNotContain("TimerText \"5:00\"", screens[4]);
	}

	[Fact]
	public void ATreeTakesTwoSecondsOfAxeWorkForTwoWood()
	{
		string[] screens = HostRun.Screens(Run(Start + "click BlockWood\nwait 3\nscreen\nwait 1\nscreen\nwait 8\nscreen\n"));
		Assert.Equal(0.5, Bar(screens[1]) - Bar(screens[0]), 2); // half the bar a second
		Assert.Contains("FoodValueText \"15\"", screens[0]); // 1 food
		Assert.Contains("WoodValueText \"4\"", screens[2]);
		Assert.Single(Regex.Matches(screens[2], "\n  BlockWood\n"));
	}

	[Fact]
	public void WoodStoneAndStoneGoldPayASecondKind()
	{
		string[] screens = HostRun.Screens(Run(Start + "click BlockWoodStone\nclick BlockStoneGold\nwait 15\nscreen\n"));
		Assert.Contains("FoodValueText \"8\"", screens[0]); // 4 food each
		Assert.Contains("WoodValueText \"4\"", screens[0]); // wood-stone: 2 wood and 1 stone
		Assert.Contains("StoneValueText \"4\"", screens[0]); // stone-gold: 2 stone and 1 gold
		Assert.Contains("GoldValueText \"2\"", screens[0]);
	}

	[Fact]
	public void TheSawmillIsBuiltAndMakesWoodToPickUp()
	{
		string[] screens = HostRun.Screens(Run(Start + "click Wood\nwait 8\nscreen\nwait 10\nscreen\nclick DirectAutoWood\nwait 8\nscreen\n"));
		Assert.Contains("\n  Wood1\n", screens[0]);
		Assert.Contains("TaskSlot2 [disabled]", screens[0]);
		Assert.Contains("WoodValueText \"0\"", screens[0]); // 1 food, 2 wood, 1 stone
		Assert.Contains("DirectAutoWood", screens[1]);
		Assert.Contains("WoodValueText \"3\"", screens[2]);
	}

	[Fact]
	public void TheHouseMakesGoldAndItsGoldWinsTheLevel()
	{
		string data = HostRun.AtLevel(3);
		string output = Run(Start + "click BlockWood\nclick BlockStoneGold\nwait 14\nclick House\nclick Wood\nwait 21\nscreen\n"
			+ "click DirectAutoGold\nwait 8\nscreen\nclick BlockStoneGold\nwait 12\nclick DirectAutoGold\nwait 14\nclick DirectAutoGold\nwait 8\nscreen\n"
			+ "click Continue\nwait 5\nclick LevelDot4\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Contains("\n  House1\n", screens[0]);
		Assert.Contains("TaskSlot1 [disabled]", screens[0]);
		Assert.Contains("GoldValueText \"0\"", screens[0]); // 1 food, 2 wood, 2 stone, 2 gold
		Assert.Contains("DirectAutoGold", screens[0]);
		Assert.Contains("GoldValueText \"2\"", screens[1]);
		Assert.Contains("TaskSlot3 [disabled]", screens[2]);
		Assert.Contains("StatisticTime", screens[2]);
		Assert.Contains("\"openedLevel\": 4,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot4")));
	}

	[Fact]
	public void TwoSitesThatTheWoodPaysOneAtATimeAreNotBothTaken()
	{
		// With 2 wood the house or the sawmill (2 wood each) can be paid, not both: the sawmill's click
		// comes while the house's costs are still being taken, one kind at a time.
		string[] screens = HostRun.Screens(Run(Start + "click BlockStoneGold\nclick BlockStoneGold#1\nwait 16\nclick House\nclick Wood\nwait 3\nscreen\n"));
		Assert.Contains("WoodValueText \"0\"", screens[0]);
		Assert.Contains("StoneValueText \"3\"", screens[0]); // 5, less the house's 2
	}
}
