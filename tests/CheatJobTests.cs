/*
 * Drives level 1 through HostRun's scripted keys, waits and screen dumps to check the cheat
 * chords, the pause key and the collider display. Run gives each cheat run its own data folder
 * holding a registry.txt, so only the value written there differs between the two cheat tests. The
 * other two tests start straight from ToPlay and compare dumps taken before and after a key press.
 */
using System.IO;
using Xunit;

/// <summary>Cheat mode's chords in level 1, with and without the registry value that turns it on,
/// and the level's debug keys.</summary>
public class CheatJobTests
{
	/// <summary>
	/// Control+Shift+F2 comes before the first dump and Control+Shift+F1 before the second, so
	/// screens[0] shows the counters after F2 and screens[1] shows the screen five seconds after
	/// F1.
	/// </summary>
	const string Chords = HostRun.ToPlay + "key LeftControl+LeftShift+F2\nscreen\nkey LeftControl+LeftShift+F1\nwait 5\nscreen\n";

	static string[] Run(bool registryValue)
	{
		string data = HostRun.NewDataFolder();
		// Both cases write the file, so only the value's name (DEFAULT or OTHER) decides whether
		// the chords work.
		File.WriteAllText(Path.Combine(data, "registry.txt"), registryValue ? "DEFAULT=1\n" : "OTHER=1\n");
		string[] screens = HostRun.Screens(HostRun.Run(Chords, data));
		Assert.False(File.Exists(Path.Combine(data, "registry.txt"))); // the game deletes its key either way
		return screens;
	}

	[Fact]
	public void WithTheRegistryValueTheChordsFillTheCountersAndWin()
	{
		string[] screens = Run(true);
		Assert.Contains("FoodValueText \"500\"", screens[0]);
		Assert.Contains("ManaValueText \"500\"", screens[0]);
		Assert.Contains("StatisticTime", screens[1]);
	}

	[Fact]
	public void WithoutTheRegistryValueTheChordsDoNothing()
	{
		string[] screens = Run(false);
		Assert.Contains("FoodValueText \"0\"", screens[0]);
		Assert.DoesNotContain("StatisticTime", screens[1]);
	}

	[Fact]
	public void PPausesTheLevelAndResumesIt()
	{
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "screen\nkey P\nwait 5\nscreen\nkey P\nwait 5\nscreen\n"));
		// Sixteen characters from the label cover the label and its quoted time, as in TimerText
		// "4:58", so the same text while paused means the clock stood still, and a different one
		// after the second P means it runs again.
		string timer = screens[0].Substring(screens[0].IndexOf("TimerText"), 16);
		Assert.Contains(timer, screens[1]);
		Assert.DoesNotContain(timer, screens[2]);
	}

	[Fact]
	public void MShowsAndHidesTheResourcesWalkGridBoxes()
	{
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "screen\nkey M\nscreen\nkey M\nscreen\n"));
		Assert.DoesNotContain("\n  Collider\n", screens[0]);
		// Splitting on the marker gives one more piece than there are matches, so four boxes make
		// five pieces.
		Assert.Equal(4, screens[1].Split("\n  Collider\n").Length - 1); // level 1's four items
		Assert.DoesNotContain("\n  Collider\n", screens[2]);
	}
}
