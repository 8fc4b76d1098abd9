/*
 * Skips the intro to the main menu, then checks the debug console: Show lists log lines in a GUI
 * text area, Clear empties it and Hide removes it.
 */
using Xunit;

public class ConsoleJobTests
{
	[Fact]
	public void TheDebugConsoleShowsClearsAndHidesTheLog()
	{
		string output = HostRun.Run("wait 10\nclick SkipAll\nwait 5\nclick Show\nscreen\nclick Clear\nscreen\nclick Hide\nscreen\n");
		// Each press is logged before the dump that follows it, so it turns up in the piece just
		// ahead of that dump.
		string[] screens = output.Split("[host] scene ");
		Assert.True(screens.Length == 4, output);
		Assert.Contains("[gui] press Show", screens[0]);
		int area = screens[1].IndexOf("GUI text area:");
		Assert.True(area > 0 && screens[1].IndexOf(" [Log] : [audio] music BGM1 plays") > area, output);
		Assert.Contains("[gui] press Clear", screens[1]);
		Assert.Contains("GUI text area:", screens[2]);
		Assert.DoesNotContain("[Log] :", screens[2]);
		Assert.Contains("[gui] press Hide", screens[2]);
		Assert.DoesNotContain("GUI text area", screens[3]);
	}
}
