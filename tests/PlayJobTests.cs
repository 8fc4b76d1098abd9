/*
 * Tests the main menu's Play and Exit buttons and the startup notices. Each run gets a fresh data
 * folder filled in advance with a profile file and, optionally, a save file. These tests split the
 * output on "[host] scene" themselves, so piece 0 is the text before the first screen and piece n
 * is screen n. The number of pieces therefore tells how many screens were printed before the run
 * ended.
 */
using System.IO;
using Xunit;

/// <summary>Play, exit and the notices, run from the start with a profile "Alice" written beforehand.</summary>
public class PlayJobTests
{
	/// <summary>
	/// Waits through the start, skips the intro and waits until the main menu is up.
	/// </summary>
	const string ToMenu = "wait 10\nclick SkipAll\nwait 5\n";

	// The profile (and, if given, save game) files as ProfileStructure and SaveStructure write them.
	static string Data(string save = null, string profiles = "{\"playerName\":[\"Alice\"],\"numLastId\":0}")
	{
		string dir = HostRun.NewDataFolder();
		File.WriteAllText(Path.Combine(dir, "profiles.dat"), profiles);
		// When save is null, no save0.dat is written, so Play takes the new-game path with the
		// mode chooser.
		if (save != null)
			File.WriteAllText(Path.Combine(dir, "save0.dat"), save);
		return dir;
	}

	[Fact]
	public void ANewGameSavesLevelOneAndTheModeThenPlaysTheStoryOnToTheWorldMap()
	{
		string data = Data();
		// Plays a new game in Relax mode, then skips the story video with SkipAll.
		string output = HostRun.Run(ToMenu + "click Play_Button_MainMenu\nwait 1\nclick RelaxMode\nclick ModeOK\nwait 3\nclick SkipAll\nwait 5\n", data);
		int story = output.IndexOf("[video] Opening2 plays");
		// The Opening2 video must start after ModeOK is tapped and before the WorldMap scene
		// loads. IndexOf returns -1 when a line is missing, which also makes the check fail.
		Assert.True(story > output.IndexOf("[ezgui] tap ModeOK") && output.IndexOf("[unity] scene WorldMap loaded") > story, output);
		string save = File.ReadAllText(Path.Combine(data, "save0.dat"));
		// The trailing comma in the match shows levelNow is exactly 1 and not, for example, 10.
		Assert.Contains("\"levelNow\": 1,", save);
		Assert.Contains("\"gameLevel\": 1,", save); // Relax: tapping it turned Time off
	}

	[Fact]
	public void ASavedGameGoesStraightToTheWorldMap()
	{
		// A valid save that was left at level 3.
		string save = "{\"gameLevel\":0,\"levelNow\":3,\"openedLevel\":3,\"levelStatuses\":[],\"skipTutorial\":false,\"achievement\":{},\"achievementCount\":{}}";
		string output = HostRun.Run(ToMenu + "click Play_Button_MainMenu\nwait 3\n", Data(save));
		// LastIndexOf finds the Loading scene entered after the Play tap. That load must come
		// before WorldMap, and the story video must never play.
		int loading = output.LastIndexOf("[unity] scene Loading loaded");
		Assert.True(loading > output.IndexOf("tap Play_Button_MainMenu") && output.IndexOf("[unity] scene WorldMap loaded") > loading, output);
		Assert.DoesNotContain("Opening2", output);
	}

	[Fact]
	public void NoAndEscapeCloseThePopUpsAndYesQuits()
	{
		string data = Data();
		string output = HostRun.Run(ToMenu + "click Exit_Button_MainMenu\nwait 1\nclick ExitNo\nwait 1\nscreen\n"
			+ "click Exit_Button_MainMenu\nwait 1\nkey Escape\nwait 1\nclick Play_Button_MainMenu\nwait 1\nkey Escape\nwait 1\nscreen\n"
			+ "click Exit_Button_MainMenu\nwait 1\nclick ExitYes\nscreen\n", data);
		// Uses the string overload of Split. Three pieces means text before the screens plus two
		// screens.
		string[] screens = output.Split("[host] scene");
		Assert.Equal(3, screens.Length); // the host ended before the last screen
		Assert.DoesNotContain("Exit the game?", screens[1]);
		Assert.DoesNotContain("Exit the game?", screens[2]);
		Assert.DoesNotContain("Choose game mode", screens[2]);
		Assert.True(output.IndexOf("[unity] quit") > output.IndexOf("tap ExitYes"), output);
		// No game was started before quitting, so no save file should be written.
		Assert.False(File.Exists(Path.Combine(data, "save0.dat")));
	}

	[Fact]
	public void ANarrowPortraitDisplayShowsNoSupportedWhoseOKQuits()
	{
		// A 480x800 display is narrow and portrait. The script asks for two screens, but only one
		// is expected, because OK quits.
		string output = HostRun.Run(ToMenu + "screen\nclick NoSupportedOK\nscreen\n", Data(), "GAME_DISPLAY=480x800");
		Assert.Contains("\"This display is not supported.\"", output);
		Assert.Contains("[unity] quit", output);
		Assert.Equal(2, output.Split("[host] scene").Length); // the host ended before the last screen
	}

	[Fact]
	public void WithoutAnAudioDeviceTheNoSoundCardNoticeGoesBackToTheSplash()
	{
		string output = HostRun.Run(ToMenu + "screen\nclick NoSoundCardOK\nwait 1\n", Data(), "GAME_AUDIO=none");
		int notice = output.IndexOf("\"No sound card was found.\"");
		// Requires the notice to be found, then searches for the splash scene load only in the
		// text after it.
		Assert.True(notice > 0 && output.IndexOf("[unity] scene ASplashScreen loaded", notice) > notice, output);
	}

	[Fact]
	public void AnUnreadableSaveShowsTheCorruptedNoticeAndPlayStartsAfresh()
	{
		// "{broken" is not valid JSON. The notice shows first, and after OK, Play must open the
		// mode chooser as for a new game.
		string output = HostRun.Run(ToMenu + "screen\nclick CorruptedOK\nwait 1\nclick Play_Button_MainMenu\nwait 1\nscreen\n", Data("{broken"));
		string[] screens = output.Split("[host] scene");
		Assert.Contains("CorruptedMessage", screens[1]);
		Assert.DoesNotContain("CorruptedMessage", screens[2]);
		Assert.Contains("Choose game mode", screens[2]);
	}

	[Fact]
	public void AnUnreadableProfileFileShowsTheCorruptedNoticeAndIsDeleted()
	{
		// The profile file holds invalid JSON, and the test checks that the run deletes it.
		string data = Data(null, "{broken");
		Assert.Contains("CorruptedMessage", HostRun.Run(ToMenu + "screen\n", data));
		Assert.False(File.Exists(Path.Combine(data, "profiles.dat")));
	}
}
