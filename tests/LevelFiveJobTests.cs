using System.IO;
using Xunit;

/// <summary>
/// Level 5, entered from the world map by a player whose game has levels 1 to 5 open: the fairy
/// whose trade reveals the hidden trees and gold, and the mud on the way to the east bush.
/// </summary>
public class LevelFiveJobTests
{
	// The dialog skipped, the notification's OK, the start click, the tutorial skipped.
	const string ToPlay = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 2\nmouse\nwait 2\nclick TutoSkip\nwait 1\n";

	static string Run(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(5) + commands, data ?? HostRun.AtLevel(5));
	}

	[Fact]
	public void TheDialogAndNotificationTellOfTheFairyAndTheTutorialHoldsTheTimer()
	{
		string[] screens = HostRun.Screens(Run("wait 1\nmouse\nscreen\nclick DialogSkip\nwait 3\nscreen\nclick NotificationOK\nwait 2\nmouse\nwait 2\nscreen\n"
			+ "click TutoOK\nwait 1\nscreen\nclick TutoOK\nwait 3\nscreen\n"));
		Assert.Contains("TextOtherLabel \"A fairy lives in these woods. She hides what she guards.\"", screens[0]);
		Assert.Contains("NotificationText \"A fairy lives here. Trade with her and she reveals what is hidden.\"", screens[1]);
		Assert.Contains("TutoText \"A fairy! Click her and a worker brings her food. She reveals what is hidden.\"", screens[2]);
		Assert.Contains("TimerText \"3:00\"", screens[2]);
		Assert.Contains("TutoText \"Mud slows your workers down. Choose your way.\"", screens[3]);
		Assert.DoesNotContain("TutoText", screens[4]);
		Assert.DoesNotContain("TimerText \"3:00\"", screens[4]);
	}

	[Fact]
	public void MudSlowsTheWorkerWhoCrossesItToTheEastBush()
	{
		// Both bushes lie 200 units from the workers' home, the east one beyond a mud patch.
		string output = Run(ToPlay + "click DirectSmallFood#1\nclick DirectSmallFood#2\nwait 3\nscreen\nwait 3\nscreen\n");
		string[] screens = HostRun.Screens(output);
		Assert.Contains("FoodValueText \"11\"", screens[0]); // 8 and the west bush's 3
		Assert.Contains("FoodValueText \"14\"", screens[1]);
		Assert.Contains("[audio] sound mud l plays", output);
	}

	[Fact]
	public void TheFairysTradeRevealsTheHiddenTreesAndGoldAndWinningOpensLevelSix()
	{
		string data = HostRun.AtLevel(5);
		string output = Run(ToPlay + "click BlockWood\nclick FairyButton\nwait 7\nscreen\nclick BlockWood\nclick BlockWood#1\nclick DirectGold\nwait 20\nscreen\n"
			+ "click Continue\nwait 5\nclick LevelDot6\n", data);
		string[] screens = HostRun.Screens(output);
		int trade = output.IndexOf("tap FairyButton");
		Assert.True(output.IndexOf("tap BlockWood refused: collider disabled") < trade, output);
		Assert.Contains("FoodValueText \"2\"", screens[0]); // she took 6 food
		Assert.Contains("EffectFairy5", screens[0]);
		Assert.Contains("[render] GroundCover hidden", output.Substring(trade));
		Assert.Contains("[ezgui] tap BlockWood\n", output.Substring(trade));
		Assert.Contains("WoodValueText \"4\"", screens[1]);
		Assert.Contains("GoldValueText \"5\"", screens[1]);
		Assert.Contains("StatisticTime", screens[1]);
		Assert.Contains("\"openedLevel\": 6,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot6")));
	}
}
