using Xunit;

/// <summary>
/// The world map's region banners, Stage1 to Stage5, reached with Play from the menu by a player
/// whose game has levels 1 to N open. The map spawns them out of view (y = -1000) and puts Stage1
/// in view, then Stage2 to Stage5 once a level past 10, 20, 30 and 40 is open; `screen` prints
/// where each banner stands.
/// </summary>
public class BannerJobTests
{
	const string ToMapScreen = "wait 10\nclick SkipAll\nwait 5\nclick Play_Button_MainMenu\nwait 4\nscreen\n";
	const string OutOfView = " at (0.0, -1000.0, 800.0)";
	static readonly string[] InView = { "Stage1 at (-415.0, -190.0, 400.0)", "Stage2 at (-355.0, 195.0, 400.0)",
		"Stage3 at (55.0, 250.0, 400.0)", "Stage4 at (415.0, -113.0, 400.0)", "Stage5 at (662.0, 287.0, 400.0)" };

	[Theory]
	[InlineData(10, 1)]
	[InlineData(11, 2)]
	[InlineData(41, 5)]
	public void EachRegionsBannerComesIntoViewOnceALevelPastTheRegionBeforeIsOpen(int openedLevel, int banners)
	{
		string[] screens = HostRun.Screens(HostRun.Run(ToMapScreen, HostRun.AtLevel(openedLevel)));
		Assert.Contains("\n  WorldMapCamera at", screens[0]);
		for (int stage = 1; stage <= 5; stage++)
			Assert.Contains(stage <= banners ? InView[stage - 1] : "Stage" + stage + OutOfView, screens[0]);
	}
}
