using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Level 2, entered from the world map with levels 1 and 2 open: stone, rock and big gold worked by
/// two workers, and the windmill built, upgraded and producing food.
/// </summary>
public class LevelTwoJobTests
{
	// The dialog skipped, the notification's OK, the start click, the tutorial skipped.
	const string Start = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 1\nmouse\nwait 2\nclick TutoSkip\nwait 1\n";

	// Builds the windmill and gathers what its upgrade costs (5 food, 5 wood, 6 stone, 4 gold):
	// three stones and two minings of the big gold.
	const string Gather = "click Food\nclick BlockBigGold\nwait 14\nclick BlockStone\nclick BlockStone#1\nclick BlockBigGold\nwait 14\n"
		+ "click BlockStone\nwait 12\n";

	static string Run(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(2) + commands, data ?? HostRun.AtLevel(2));
	}

	// The fill of the bar of the worker at work (0 when nobody is).
	static float Bar(string screen)
	{
		return Regex.Matches(screen, @"WorkerProgressBar \[([^\]]+)\]").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture))
			.Where(value => value < 1f).DefaultIfEmpty(0f).Max();
	}

	[Fact]
	public void TheNotificationThenTwoTutorialStepsComeBeforePlay()
	{
		string[] screens = HostRun.Screens(Run("wait 1\nmouse\nscreen\nclick DialogSkip\nwait 3\nscreen\nclick NotificationOK\nwait 1\nscreen\nmouse\nwait 2\nscreen\n"
			+ "click TutoOK\nwait 1\nscreen\nclick TutoOK\nwait 3\nscreen\n"));
		Assert.Contains("TextOtherLabel \"Giselle! The goblins' road starts past these rocks.\"", screens[0]);
		Assert.Contains("NotificationText \"Buildings! Click a building site to build it. Each upgrade makes it produce more.\"", screens[1]);
		Assert.DoesNotContain("\"Click to start\"", screens[1]);
		Assert.Contains("\"Click to start\"", screens[2]);
		Assert.Contains("TutoText \"Click the windmill site to build it. It needs food wood and stone.\"", screens[3]);
		Assert.Contains("TutoText \"Each upgrade lights a star and makes more food. Pick up what it makes.\"", screens[4]);
		Assert.Contains("TimerText \"5:00\"", screens[4]); // the tutorial holds the timer
		Assert.DoesNotContain("TutoText", screens[5]);
		Assert.DoesNotContain("TimerText \"5:00\"", screens[5]);
	}

	[Fact]
	public void StoneAndRockTakeTwoSecondsOfWorkForTwoStoneEvenAfterBigGold()
	{
		// One worker mines the big gold first (five seconds); the rock is then his, the stone the other's.
		string[] screens = HostRun.Screens(Run(Start + "click BlockBigGold\nwait 13\nclick BlockStone\nwait 4\nscreen\nwait 1\nscreen\nwait 1\n"
			+ "click BlockRock\nwait 2\nscreen\nwait 1\nscreen\nwait 8\nscreen\n"));
		Assert.Equal(0.5, Bar(screens[1]) - Bar(screens[0]), 2); // half the bar a second
		Assert.Contains("FoodValueText \"16\"", screens[0]); // the stone costs 3 food
		Assert.Equal(0.5, Bar(screens[3]) - Bar(screens[2]), 2);
		Assert.Contains("FoodValueText \"13\"", screens[2]); // the rock 3 food and 1 gold
		Assert.Contains("GoldValueText \"2\"", screens[2]);
		Assert.Contains("StoneValueText \"5\"", screens[4]); // 1 + 2 + 2
	}

	[Fact]
	public void BigGoldShrinksThroughItsFormsTwoGoldAMining()
	{
		string mine = "click BlockBigGold\nwait 13\nscreen\n";
		string output = Run(Start + "click BlockBigGold\nwait 5\nscreen\nwait 1\nscreen\nwait 7\nscreen\n" + mine + mine + mine + "wait 1\nover BlockBigGold\n");
		string[] screens = HostRun.Screens(output);
		Assert.Equal(0.2, Bar(screens[1]) - Bar(screens[0]), 2); // five seconds a mining
		Assert.Contains("GoldValueText \"3\"", screens[2]);
		Assert.Contains("\n  BlockBigGold\n  BlockBigGold3Text\n", screens[2]);
		Assert.Contains("GoldValueText \"5\"", screens[3]);
		Assert.Contains("BlockBigGold2Text", screens[3]);
		Assert.Contains("GoldValueText \"7\"", screens[4]);
		Assert.Contains("BlockBigGold1Text", screens[4]);
		Assert.Contains("GoldValueText \"9\"", screens[5]);
		Assert.Contains("FoodValueText \"16\"", screens[5]); // 1 food a mining
		Assert.Contains("BlockBigGold0Text", screens[5]); // spent
		Assert.Contains("move onto BlockBigGold refused: collider disabled", output);
	}

	[Fact]
	public void TheWindmillIsBuiltAndPickingUpItsFoodStartsTheNextCycle()
	{
		string[] screens = HostRun.Screens(Run(Start + "click Food\nwait 1\nscreen\nwait 9\nscreen\nwait 10\nscreen\nclick DirectAutoFood\nwait 8\nscreen\n"
			+ "wait 6\nscreen\n"));
		Assert.Contains("FoodValueText \"19\"", screens[0]); // 1 food, 2 wood, 1 stone
		Assert.Contains("WoodValueText \"5\"", screens[0]);
		Assert.Contains("StoneValueText \"0\"", screens[0]);
		Assert.Contains("UpgradeStarHolderFood\n  Star1 [alpha 0.60]\n  Star2 [alpha 0.60]\n", screens[0]); // two dim stars: its max upgrade
		Assert.DoesNotContain("Star3", screens[0]);
		Assert.Contains("\n  Food1\n", screens[1]);
		Assert.Contains("UpgradeStarHolderFood1\n  Star1\n  Star2 [alpha 0.60]", screens[1]); // one lit
		Assert.DoesNotContain("DirectAutoFood", screens[1]);
		Assert.Contains("DirectAutoFood", screens[2]); // ten seconds later
		Assert.Contains("FoodValueText \"22\"", screens[3]);
		Assert.DoesNotContain("DirectAutoFood", screens[3]);
		Assert.Contains("DirectAutoFood", screens[4]);
	}

	[Fact]
	public void UpgradingTheWindmillToItsMaxWinsAndOpensLevelThree()
	{
		string data = HostRun.AtLevel(2);
		string output = Run(Start + Gather + "click Food1\nwait 8\nscreen\nclick Food2\nwait 1\nscreen\n"
			+ "click DirectAutoFood\nclick DirectSmallFood\nclick DirectSmallFood#1\nwait 13\nclick DirectAutoFood\nwait 10\nscreen\n"
			+ "click Continue\nwait 5\nclick LevelDot3\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Contains("UpgradeStarHolderFood2\n  Star1\n  Star2", screens[0]);
		Assert.Contains("TaskSlot1 [disabled]", screens[0]);
		Assert.Contains("FoodValueText \"3\"", screens[0]); // 5 food, 5 wood, 6 stone, 4 gold
		Assert.Contains("WoodValueText \"0\"", screens[0]);
		Assert.Contains("StoneValueText \"0\"", screens[0]);
		Assert.Contains("GoldValueText \"1\"", screens[0]);
		Assert.Contains("FoodValueText \"3\"", screens[1]); // at its max it takes no more work
		Assert.DoesNotContain("\n  Queue\n", screens[1]);
		Assert.Contains("StatisticTime", screens[2]);
		Assert.Contains("\"openedLevel\": 3,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot3")));
	}

	[Fact]
	public void WithTheRegistryValueCtrlShiftF3FillsThePowerUpBar()
	{
		string data = HostRun.AtLevel(2);
		File.WriteAllText(Path.Combine(data, "registry.txt"), "DEFAULT=1\n");
		string[] screens = HostRun.Screens(Run(Start + "screen\nkey LeftControl+LeftShift+F3\nscreen\n", data));
		Assert.Matches(@"PowerUpBar \[0\.0", screens[0]);
		Assert.Contains("PowerUpBar [1]", screens[1]);
	}
}
