/*
 * Tests the in-level pause menu, the restart and map questions, options opened from pause, and the
 * tips panel. Every script starts from HostRun.ToPlay. A frozen game is detected by comparing the
 * TimerText line on two screens taken seconds apart: the same line means play is frozen, and a
 * different line means it is running.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Pause, its questions and options, and the tips, in level 1 once play has started.</summary>
public class PauseJobTests
{
	/// <summary>
	/// Returns the first line of a screen that contains TimerText. LINQ First throws when no line
	/// matches, so a screen without the timer fails the test at this point.
	/// </summary>
	static string Timer(string screen)
	{
		return screen.Split('\n').First(line => line.Contains("TimerText"));
	}

	[Fact]
	public void PauseFreezesThePlayUntilResumeOrEscape()
	{
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "click PauseButton\nwait 1\nscreen\nwait 3\nscreen\nclick Resume\nwait 3\nscreen\n"
			+ "key Escape\nwait 1\nscreen\nkey Escape\nwait 1\nscreen\n"));
		Assert.Contains("ResumeText \"Resume\"", screens[0]);
		// These two screens are three seconds apart while paused, so equal timer lines show that
		// play is frozen.
		Assert.Equal(Timer(screens[0]), Timer(screens[1]));
		Assert.DoesNotContain("Resume", screens[2]);
		// Three seconds after Resume the timer line has changed, so play is running again.
		Assert.NotEqual(Timer(screens[1]), Timer(screens[2]));
		// The first Escape opens the pause menu again, and the second Escape closes it, which
		// screens[4] checks.
		Assert.Contains("ResumeText \"Resume\"", screens[3]);
		Assert.DoesNotContain("Resume", screens[4]);
	}

	[Fact]
	public void RestartAsksAndYesStartsTheLevelOver()
	{
		// The script answers No to the restart question once, then asks again and answers Yes.
		string output = HostRun.Run(HostRun.ToPlay + "click PauseButton\nwait 1\nclick Restart\nwait 1\nscreen\nclick RestartNo\nwait 1\nscreen\n"
			+ "click Restart\nwait 1\nclick RestartYes\nwait 6\nscreen\n");
		string[] screens = HostRun.Screens(output);
		Assert.Contains("\"Restart the level?\"", screens[0]);
		Assert.DoesNotContain("Restart the level?", screens[1]);
		Assert.Contains("ResumeText", screens[1]);
		// LastIndexOf takes the latest Leveling load, so an earlier load of the same scene cannot
		// make the check pass.
		Assert.True(output.LastIndexOf("[unity] scene Leveling loaded") > output.IndexOf("tap RestartYes"), output);
		Assert.Contains("TextOtherLabel", screens[2]); // the level's dialog again
	}

	[Fact]
	public void OptionsInTheGameSaveAndOkReturnsToThePauseMenuAndMapLeaves()
	{
		string data = HostRun.NewDataFolder();
		string output = HostRun.Run(HostRun.ToPlay + "click PauseButton\nwait 1\nclick PauseOptions\nwait 1\ndrag Slider_Music_Volume 0.8\n"
			+ "click ButtonOKOptions\nwait 1\nscreen\nclick Map\nwait 1\nclick MapYes\nwait 5\n", data);
		// Reads settings.dat from the data folder directly. The spaced `"musicVolume": 0.8` form
		// is the text the saved file is expected to contain.
		Assert.Contains("\"musicVolume\": 0.8", File.ReadAllText(Path.Combine(data, "settings.dat")));
		Assert.Contains("ResumeText \"Resume\"", HostRun.Screens(output)[0]);
		Assert.DoesNotContain("OptionsTitle", HostRun.Screens(output)[0]);
		// Map asks a question first. The WorldMap scene must load only after MapYes is tapped.
		Assert.True(output.LastIndexOf("[unity] scene WorldMap loaded") > output.IndexOf("tap MapYes"), output);
	}

	[Fact]
	public void TipsShowTheLevelsTipFreezeThePlayAndCloseWithTheButtonOrEscape()
	{
		// Opens the tips three times: once closed with TipsClose, and twice closed with Escape.
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "click TipsButton\nwait 1\nscreen\nwait 3\nscreen\nclick TipsClose\nwait 2\nscreen\n"
			+ "click TipsButton\nwait 1\nkey Escape\nwait 1\nscreen\nclick TipsButton\nwait 1\nkey Escape\nwait 2\nscreen\n"));
		Assert.Contains("TipsTitle \"Level 1\"", screens[0]);
		Assert.Contains("TipsText \"Click a bush or a tree and a worker goes to gather it.\"", screens[0]);
		// These screens are three seconds apart with the tips open, so equal timer lines show that
		// the tips pause play.
		Assert.Equal(Timer(screens[0]), Timer(screens[1]));
		Assert.DoesNotContain("TipsTitle", screens[2]);
		Assert.NotEqual(Timer(screens[1]), Timer(screens[2]));
		Assert.DoesNotContain("TipsTitle", screens[3]);
		Assert.DoesNotContain("TipsTitle", screens[4]); // Escape closes the tips shown again
		Assert.NotEqual(Timer(screens[3]), Timer(screens[4]));
	}
}
