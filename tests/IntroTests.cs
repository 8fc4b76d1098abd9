/*
 * Runs the game from its start and checks the order of log lines: the opening movie, one of its
 * subtitles, then the Loading and MainMenu scenes.
 */
using Xunit;

public class IntroTests
{
	[Fact]
	public void TheOpeningPlaysWithSubtitlesAndSkipAllGoesThroughLoadingToTheMenu()
	{
		string output = HostRun.Run("wait 17\nscreen\nclick SkipAll\nwait 6\n");
		int opening = output.IndexOf("Opening plays");
		int subtitle = output.IndexOf("\"One night the goblins carried him away.\"");
		int loading = output.IndexOf("[unity] scene Loading loaded");
		int menu = output.IndexOf("[unity] scene MainMenu loaded");
		Assert.True(opening > 0 && subtitle > opening && loading > subtitle && menu > loading, output);
	}

	[Fact]
	public void TheOpeningsEndLeadsToTheMenuWithoutASkip()
	{
		// No SkipAll is clicked; the test passes only if MainMenu loads after the dump taken 196
		// seconds in.
		string output = HostRun.Run("wait 10\nwait 186\nscreen\nwait 8\n");
		int end = output.IndexOf("[host] scene Movie");
		Assert.True(end > 0 && output.IndexOf("[unity] scene MainMenu loaded") > end, output);
	}
}
