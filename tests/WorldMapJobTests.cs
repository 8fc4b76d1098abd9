/*
 * Tests the world map, reached by pressing Play as a player who already has a saved game. Medals,
 * hover labels, edge scrolling, choosing a level and leaving are checked through HostRun output,
 * screens, and the save file written afterwards. Every run starts from the same prepared data in
 * Data().
 */
using System.IO;
using Xunit;

/// <summary>The world map, reached with Play from the menu by a player "Alice" with a saved game.</summary>
public class WorldMapJobTests
{
	/// <summary>
	/// Waits through the intro, skips it and presses Play, which goes to the map because a save
	/// exists.
	/// </summary>
	const string ToMap = "wait 10\nclick SkipAll\nwait 5\nclick Play_Button_MainMenu\nwait 4\n";

	// Level 1 gold, level 2 silver, level 3 open; the game was left at level 2.
	static string Data()
	{
		string dir = HostRun.NewDataFolder();
		File.WriteAllText(Path.Combine(dir, "profiles.dat"), "{\"playerName\":[\"Alice\"],\"numLastId\":0}");
		// levelStatuses [3,2] belong to levels 1 and 2. openedLevel 3 makes level 3 the last dot
		// that can be played.
		File.WriteAllText(Path.Combine(dir, "save0.dat"), "{\"gameLevel\":0,\"levelNow\":2,\"openedLevel\":3,\"levelStatuses\":[3,2],"
			+ "\"skipTutorial\":false,\"achievement\":{},\"achievementCount\":{}}");
		return dir;
	}

	[Fact]
	public void EachDotWearsItsMedalAndOnlyOpenDotsTakeClicks()
	{
		// LevelDot5 is beyond openedLevel 3, so clicking it must not choose a level.
		string output = HostRun.Run(ToMap + "click LevelDot5\nwait 1\n", Data());
		int map = output.IndexOf("[unity] scene WorldMap loaded");
		// BGM1 must start after the WorldMap scene loads.
		Assert.True(map > 0 && output.IndexOf("[audio] music BGM1 plays", map) > map, output);
		string medals = output.Substring(map);
		foreach (string shown in new[] { "LevelStat1 shows level_gold", "LevelStat2 shows level_silver", "LevelStat3 shows level_present" })
			Assert.Contains(shown, medals);
		// Searches only the text after the LevelDot5 tap, so anything logged earlier does not
		// count.
		Assert.DoesNotContain("chooseLevel", output.Substring(output.IndexOf("tap LevelDot5")));
	}

	[Fact]
	public void HoveringAnOpenDotShowsItsLevelUntilThePointerMovesOff()
	{
		string[] screens = HostRun.Screens(HostRun.Run(ToMap + "over LevelDot2\nscreen\noff\nscreen\n", Data()));
		Assert.Contains("\"Level 2\"", screens[0]);
		Assert.DoesNotContain("\"Level 2\"", screens[1]);
	}

	[Fact]
	public void ThePointerAtAnEdgeScrollsTheMapUpToItsLimits()
	{
		// Holds the pointer at the right edge (x 1900): one screen after 1 s and another 8 s
		// later. It then holds the pointer at the left edge (x 5) for 15 s.
		const string Scroll = "pointer 1900 500\nwait 1\nscreen\nwait 8\nscreen\npointer 5 500\nwait 15\nscreen\n";
		string[] wide = HostRun.Screens(HostRun.Run(ToMap + Scroll, Data()));
		Assert.Contains("WorldMapCamera at (-30.", wide[0]);
		// On the default display the camera stops at x 158.0 on the right and -158.0 on the left.
		Assert.Contains("WorldMapCamera at (158.0,", wide[1]);
		Assert.Contains("WorldMapCamera at (-158.0,", wide[2]);
		string[] narrow = HostRun.Screens(HostRun.Run(ToMap + Scroll, Data(), "GAME_DISPLAY=1024x768"));
		// On a 1024x768 display the limits are wider, ±316.0.
		Assert.Contains("WorldMapCamera at (316.0,", narrow[1]);
		Assert.Contains("WorldMapCamera at (-316.0,", narrow[2]);
	}

	[Fact]
	public void PlayOrADoubleClickStartsThePickedLevel()
	{
		string data = Data();
		string output = HostRun.Run(ToMap + "click LevelDot3\nwait 1\nclick PlayButton\nwait 2\n", data);
		// Leveling must load after the Loading scene that follows the PlayButton tap, and the save
		// must then record level 3.
		Assert.True(output.IndexOf("[unity] scene Leveling loaded") > output.IndexOf("[unity] scene Loading loaded", output.IndexOf("tap PlayButton")), output);
		Assert.Contains("\"levelNow\": 3,", File.ReadAllText(Path.Combine(data, "save0.dat")));

		// Reuses the same data folder, so the save starts at levelNow 3. Double-clicking LevelDot1
		// must load the level and store 1.
		output = HostRun.Run(ToMap + "click LevelDot1\nclick LevelDot1\nwait 2\n", data);
		Assert.Contains("[unity] scene Leveling loaded", output);
		Assert.Contains("\"levelNow\": 1,", File.ReadAllText(Path.Combine(data, "save0.dat")));
	}

	[Fact]
	public void MenuAndEscapeFadeBackToTheMainMenu()
	{
		// Runs the same check twice, once with the MenuButton click and once with Escape. Each
		// time MainMenu must load after WorldMap.
		foreach (string leave in new[] { "click MenuButton", "key Escape" })
		{
			string output = HostRun.Run(ToMap + leave + "\nwait 3\n", Data());
			int map = output.IndexOf("[unity] scene WorldMap loaded");
			Assert.True(output.IndexOf("[unity] scene MainMenu loaded", map) > map, output);
		}
	}
}
