using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Level 4, entered from the world map with levels 1 to 4 open: a goblin camp whose goblins steal big
/// gold and produced food, the goblin tutorial, a tower, and the camp destroyed.
/// </summary>
public class LevelFourJobTests
{
	// The dialog skipped, the notification's OK, the start click.
	const string Start = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 1\nmouse\nwait 2\n";

	static string Run(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(4) + commands, data ?? HostRun.AtLevel(4));
	}

	// Whether each goblin's button takes clicks (it is out of its camp), in the goblins' order.
	static bool[] GoblinsOut(string screen)
	{
		return Regex.Matches(screen, @"\n  GoblinButton( \[disabled\])?\n").Select(m => m.Groups[1].Length == 0).ToArray();
	}

	[Fact]
	public void TheGoblinTutorialHoldsTheGoblinUntilAClickSendsItHome()
	{
		string output = Run("click DialogSkip\nwait 3\nscreen\n" + "click NotificationOK\nwait 1\nmouse\nwait 20\nscreen\nwait 5\nscreen\n"
			+ "click GoblinButton#1\nwait 1\nscreen\nclick TutoOK\nwait 1\nscreen\n");
		string[] screens = HostRun.Screens(output);
		Assert.Contains("NotificationText \"Goblins! They steal gold and goods and carry them home. Click a goblin to chase it away.\"", screens[0]);
		Assert.Equal(new[] { true, false }, GoblinsOut(screens[1]));
		Assert.Contains("TutoText \"A goblin! Click it before it steals your gold.\"", screens[1]);
		Assert.Contains("BlockBigGoldText", screens[2]); // held where it stood: the gold is untouched
		Assert.DoesNotContain("takeitem", output.Substring(0, output.IndexOf("tap GoblinButton")));
		Assert.Contains("goblinPain", output.Substring(output.IndexOf("tap GoblinButton")));
		Assert.Equal(new[] { false, false }, GoblinsOut(screens[3]));
		Assert.Contains("TutoText \"Well done. A tower hits goblins near it and a destroyed camp sends no more goblins.\"", screens[3]);
		Assert.Contains("BlockBigGoldText", screens[3]);
		Assert.DoesNotContain("TutoText", screens[4]);
	}

	[Fact]
	public void AGoblinMinesTheBigGoldAndItsLootIsLostAtHome()
	{
		string[] screens = HostRun.Screens(Run(Start + "wait 20\nclick TutoSkip\nwait 6\nscreen\nwait 6\nscreen\n"));
		Assert.Contains("BlockBigGold3Text", screens[0]); // a mining's worth gone
		Assert.Equal(new[] { true, false }, GoblinsOut(screens[0])); // on its way home
		Assert.False(GoblinsOut(screens[1])[0]); // home
		Assert.Contains("GoldValueText \"4\"", screens[1]);
	}

	[Fact]
	public void AGoblinStealsTheWindmillsFoodAndTheWindmillMakesMore()
	{
		string[] screens = HostRun.Screens(Run(Start + "click Food\nwait 18\nclick TutoSkip\nwait 25\nscreen\nwait 8\nscreen\nwait 10\nscreen\n"));
		Assert.Contains("DirectAutoFood", screens[0]);
		Assert.Contains("FoodValueText \"19\"", screens[0]);
		Assert.DoesNotContain("DirectAutoFood", screens[1]); // taken by a goblin, not by a worker
		Assert.Contains("FoodValueText \"19\"", screens[1]);
		Assert.Contains("DirectAutoFood", screens[2]);
	}

	[Fact]
	public void ATowerHitsAGoblinInItsRange()
	{
		string output = Run(Start + "click Tower\nwait 19\nclick TutoSkip\nwait 2\nscreen\nwait 10\nscreen\n");
		string[] screens = HostRun.Screens(output);
		string played = output.Substring(output.IndexOf("tap TutoSkip"));
		Assert.Contains("\n  Tower1\n", screens[0]);
		Assert.Matches("towerShoot[0-9] plays\n.*goblinPain plays", played);
		Assert.Equal(new[] { false, false }, GoblinsOut(screens[0]));
		Assert.Contains("BlockBigGoldText", screens[1]); // sent home before it reached the gold
	}

	[Fact]
	public void DestroyingTheCampRemovesItsGoblinsAndWinsTheLevel()
	{
		string data = HostRun.AtLevel(4);
		string output = Run(Start + "click DirectWood\nclick BlockBigGold\nwait 14\nover CampVillian\nwait 1\nscreen\noff\nclick CampVillian\nclick DirectSmallFood\nwait 3\nclick TutoSkip\nwait 1\nscreen\n"
			+ "wait 10\nscreen\nclick Continue\nwait 5\nclick LevelDot5\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Contains("ObjectNameText \"Goblin camp\"", screens[0]);
		Assert.Contains("ClearNameText \"Destroy\"", screens[0]);
		Assert.Equal(2, GoblinsOut(screens[1]).Length);
		Assert.Contains("\n  CampDestroyed\n", screens[2]);
		Assert.Empty(GoblinsOut(screens[2]));
		Assert.Contains("TaskSlot1 [disabled]", screens[2]);
		Assert.Contains("StatisticTime", screens[2]);
		Assert.Contains("\"openedLevel\": 5,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot5")));
	}
}
