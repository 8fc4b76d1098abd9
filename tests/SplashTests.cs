/*
 * Tests the splash sequence: the publisher logo is hidden before the developer logo appears, and
 * the Movie scene loads after that. A mouse click during the publisher logo's hold makes it hide
 * early.
 */
using Xunit;

public class SplashTests
{
	[Fact]
	public void ShowsBothLogosThenAsksForTheMovieScene()
	{
		string output = HostRun.Run("wait 12\n");
		// Searching from the "shows Publisher" line skips any hidden line logged before the logo
		// appeared.
		int publisherOut = output.IndexOf("[render] PublisherLogo hidden", output.IndexOf("shows Publisher"));
		int developer = output.IndexOf("developer_logo");
		int movie = output.IndexOf("[unity] scene Movie loaded");
		Assert.True(publisherOut >= 0 && developer > publisherOut && movie > developer, output);
	}

	[Fact]
	public void ATapDuringTheHoldStartsTheFadeOutAtOnce()
	{
		// Without a click, 2.8 seconds in, the publisher logo has not been hidden.
		string held = HostRun.Run("wait 1.6\nwait 1.2\nscreen\n");
		Assert.True(held.IndexOf("[render] PublisherLogo hidden", held.IndexOf("shows Publisher")) < 0, held);
		string skipped = HostRun.Run("wait 1.6\nmouse\nwait 1.2\nscreen\n");
		int hidden = skipped.IndexOf("[render] PublisherLogo hidden", skipped.IndexOf("shows Publisher"));
		// After a click at 1.6 seconds, the hidden line must come before the first screen printed
		// 1.2 seconds later.
		Assert.True(hidden >= 0 && hidden < skipped.IndexOf("[host] scene"), skipped);
	}
}
