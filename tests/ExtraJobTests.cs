/*
 * Starts the game with a profile and a save already on disk and checks the achievements list in
 * the main menu's Extra panel, closed once with ExtraClose and once with Escape.
 */
using System.IO;
using Xunit;

/// <summary>The main menu's Extra: the player's achievements, run from the start with a profile and save written beforehand.</summary>
public class ExtraJobTests
{
	[Fact]
	public void ExtraShowsWhichAchievementsAreEarnedAndCloseOrEscapeDismissesIt()
	{
		string data = HostRun.NewDataFolder();
		File.WriteAllText(Path.Combine(data, "profiles.dat"), "{\"playerName\":[\"Alice\"],\"numLastId\":0}");
		// The save marks 2_Food_Store earned with a count of 500 and 1_Building_Enthusiast
		// unearned, so only the second achievement line gets "(earned)".
		File.WriteAllText(Path.Combine(data, "save0.dat"), "{\"gameLevel\":0,\"levelNow\":0,\"openedLevel\":0,\"levelStatuses\":[],\"skipTutorial\":false,"
			+ "\"achievement\":{\"1_Building_Enthusiast\":0,\"2_Food_Store\":1},\"achievementCount\":{\"1_Building_Enthusiast\":0,\"2_Food_Store\":500}}");
		string output = HostRun.Run("wait 10\nclick SkipAll\nwait 5\nclick Achievement_Button_MainMenu\nwait 1\nscreen\nclick ExtraClose\nwait 1\nscreen\n"
			+ "click Achievement_Button_MainMenu\nwait 1\nscreen\nkey Escape\nwait 1\nscreen\n", data);
		// screens[1] to screens[4] are the four dumps in turn: panel open, after Close, open
		// again, after Escape.
		string[] screens = output.Split("[host] scene");
		Assert.Contains("ExtraAchievement2 \"Collect 500 food (earned)\"", screens[1]);
		Assert.Contains("ExtraAchievement1 \"Build 10 buildings\"\n", screens[1]);
		Assert.DoesNotContain("Achievements", screens[2]);
		Assert.Contains("(earned)", screens[3]);
		Assert.DoesNotContain("Achievements", screens[4]);
	}
}
