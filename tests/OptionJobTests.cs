/*
 * Checks the options pop-up from the main menu by sending a command script to HostRun and reading
 * its text output and screens. Each script reaches the menu with ToMenu and opens the pop-up with
 * OpenOptions. The tests then check three things: that a second run on the same data folder reads
 * back what OK saved, that cancelling throws away slider changes, and that the display size set
 * through GAME_DISPLAY decides which screen mode and notices appear.
 */
using Xunit;

/// <summary>The options pop-up: settings saved on OK and loaded by a new start, credits, Escape, notices.</summary>
public class OptionJobTests
{
	/// <summary>
	/// Waits through the start, skips the intro with SkipAll and waits again, so the main menu
	/// buttons are there to click.
	/// </summary>
	const string ToMenu = "wait 10\nclick SkipAll\nwait 5\n";
	const string OpenOptions = "click Options_Button_MainMenu\nwait 0.5\n";

	[Fact]
	public void OkSavesVolumesAndTogglesThatANewStartLoads()
	{
		string data = HostRun.NewDataFolder();
		// Changes two sliders and both toggles, then presses OK. The pop-up is reopened later on
		// the same data folder, so only values that OK stored can show up there.
		string first = HostRun.Run(ToMenu + OpenOptions + "drag Slider_Music_Volume 0.8\ndrag Slider_Sound_Volume 0.2\n"
			+ "click Toggle_CustomCursor\nclick Toggle_FullScreen\nclick ButtonOKOptions\nwait 1\nscreen\n", data);
		Assert.Contains("[audio] sound button_2 plays", first);
		// Finding the windowed mode line only after the OK tap shows that the new screen mode is
		// applied on OK and not when the toggle is clicked.
		Assert.True(first.IndexOf("[unity] screen 1360x768 windowed") > first.IndexOf("tap ButtonOKOptions"), first);
		Assert.DoesNotContain("\n  Cursor\n", HostRun.Screens(first)[0]);

		// Starts a second run with the same data folder and no changes, so the cursor and slider
		// states on its screens can only come from what the first run saved.
		string second = HostRun.Run(ToMenu + "screen\n" + OpenOptions + "screen\n", data);
		string[] screens = HostRun.Screens(second);
		Assert.DoesNotContain("\n  Cursor\n", screens[0]);
		// Ambience was never moved, so 0.3 is its value after loading. Music 0.8 and sound 0.2
		// must match the drags from the first run.
		foreach (string shown in new[] { "Slider_Music_Volume [0.8]", "Slider_Sound_Volume [0.2]", "Slider_Ambience_Volume [0.3]",
			"Toggle_FullScreen [Off]", "Toggle_CustomCursor [Off]" })
			Assert.Contains(shown, screens[1]);
	}

	[Fact]
	public void ALowFrameRateStartPicksTheModeOfTheDisplaysShape()
	{
		// Runs without any clicks on a 1280x800 display and checks which full-screen mode is
		// chosen during startup.
		string output = HostRun.Run("wait 13\n", null, "GAME_DISPLAY=1280x800");
		Assert.Contains("[unity] screen 1360x768 full screen", output);
		Assert.DoesNotContain("1600x900", output);
	}

	[Fact]
	public void CreditPagesTurnAndEscapeClosesCreditsThenCancelsOptions()
	{
		// Music is dragged to 0.9 before the credits. The script then turns pages 1 to 3, presses
		// Escape twice and reopens options, which gives five screens.
		string output = HostRun.Run(ToMenu + OpenOptions + "drag Slider_Music_Volume 0.9\nclick ButtonCreditOptions\nwait 0.5\n"
			+ "click CreditPage1\nwait 0.6\nscreen\nclick CreditPage2\nwait 0.6\nclick CreditPage3\nwait 0.6\nscreen\n"
			+ "key Escape\nwait 0.5\nscreen\nkey Escape\nwait 0.5\nscreen\n" + OpenOptions + "screen\n");
		string[] screens = HostRun.Screens(output);
		Assert.Contains("\"Credits page 2\"", screens[0]);
		Assert.DoesNotContain("\"Credits page 1\"", screens[0]);
		Assert.Contains("\"Credits page 1\"", screens[1]);
		Assert.DoesNotContain("CreditPage1", screens[2]);
		Assert.Contains("ButtonOKOptions", screens[2]);
		Assert.DoesNotContain("ButtonOKOptions", screens[3]);
		// The 0.9 drag was not kept, because the second Escape cancelled options. The slider is
		// back at 0.5.
		Assert.Contains("Slider_Music_Volume [0.5]", screens[4]);
	}

	[Fact]
	public void OptionsShowTheNoticesOfDisplaysThatCannotChangeMode()
	{
		// On a portrait 1080x1920 display, opening options shows NoFullScreenMessage, and its OK
		// button removes it.
		string portrait = HostRun.Run(ToMenu + OpenOptions + "screen\nclick ButtonOKNoFullScreen\nwait 0.5\nscreen\n", null, "GAME_DISPLAY=1080x1920");
		string[] screens = HostRun.Screens(portrait);
		Assert.Contains("NoFullScreenMessage", screens[0]);
		Assert.DoesNotContain("NoFullScreenMessage", screens[1]);

		// The first opening stops in Options.OnSpawned (its toggles are found in Start, which has not run yet).
		string small = HostRun.Run(ToMenu + OpenOptions + "key Escape\nwait 0.5\n" + OpenOptions + "screen\n"
			+ "click ButtonOKNoWindowMode\nwait 0.5\nclick Toggle_FullScreen\nwait 0.5\nscreen\n", null, "GAME_DISPLAY=1024x768");
		screens = HostRun.Screens(small);
		Assert.Contains("NoWindowModeMessage", screens[0]);
		Assert.DoesNotContain("NoWindowModeMessage", screens[1]);
		// After the notice is dismissed, clicking Toggle_FullScreen on a 1024x768 display shows
		// the Alt+Enter notice instead and leaves the toggle On.
		Assert.Contains("NoWindowModeAltEntMessage", screens[1]);
		Assert.Contains("Toggle_FullScreen [On]", screens[1]);
	}
}
