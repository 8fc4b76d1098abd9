using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Day and night, from level 3 on: a level's "+"-separated list splits its timer into equal parts,
/// the first part set when play starts and each later one coming with the timer. Night shows the
/// night grounds (GroundNight, GroundCoverNight, GroundPatchNight) in place of the day ones and
/// plays the night music. A mana flower opens only at night: by day its closed bud stands over it
/// and a pointer on the bud shows that it opens at night. On levels 31 to 40 it snows.
/// </summary>
public class DayNightJobTests
{
	const string Play = "click DialogSkip\nwait 3\nmouse\nwait 2\n";
	static readonly string[] DayGrounds = { "\n  Ground\n", "\n  GroundCover\n", "\n  GroundPatch\n" };
	static readonly string[] NightGrounds = { "\n  GroundNight\n", "\n  GroundCoverNight\n", "\n  GroundPatchNight\n" };

	[Fact]
	public void LevelTenTurnsFromDayToNightHalfwayThroughItsTimerAndItsManaFlowerOpensThen()
	{
		// Level 10's list is "d+n" over 300 s: day, then night from 150 s on.
		string output = HostRun.Run(HostRun.ToLevel(10) + Play
			+ "screen\nover ManaFlowerCloseBase\nwait 1\nscreen\noff\nclick DirectFlowerMana\nwait 6\nscreen\nwait 130\nscreen\n"
			+ "wait 15\nscreen\nover ManaFlowerCloseBase\nclick DirectFlowerMana\nwait 6\nscreen\n", HostRun.AtLevel(10));
		string[] screens = HostRun.Screens(output);
		int[] shown = Regex.Matches(output, @"\[host\] scene ").Select(m => m.Index).ToArray();
		foreach (string day in new[] { screens[0], screens[2], screens[3] })
		{
			Assert.Contains("DayAndNightText \"d+n\"", day);
			Assert.All(DayGrounds, ground => Assert.Contains(ground, day));
			Assert.All(NightGrounds, ground => Assert.DoesNotContain(ground, day));
			Assert.Contains("\n  ManaFlowerCloseBase\n", day);
		}
		Assert.Contains("ObjectNameText \"The mana flower opens only at night\"", screens[1]);
		Assert.Contains("ManaValueText \"0\"", screens[2]); // by day the flower is not picked
		Assert.DoesNotContain("music BGMNight", output.Substring(0, shown[3]));
		Assert.Contains("[audio] music BGMNight plays", output.Substring(shown[3], shown[4] - shown[3]));
		foreach (string night in new[] { screens[4], screens[5] })
		{
			Assert.All(NightGrounds, ground => Assert.Contains(ground, night));
			Assert.All(DayGrounds, ground => Assert.DoesNotContain(ground, night));
			Assert.DoesNotContain("ManaFlowerCloseBase", night);
		}
		Assert.Contains("move onto ManaFlowerCloseBase refused", output.Substring(shown[4]));
		Assert.Contains("ManaValueText \"2\"", screens[5]);
		Assert.DoesNotContain("SnowParticles emits", output); // no snow before level 31
	}

	[Theory]
	[InlineData(10, true)] // "d+n": night comes while the power-up's night runs, and stays after it
	[InlineData(35, false)] // "n+d": the power-up starts at night, and day comes after it
	public void AfterTheNightPowerUpTheLevelIsInThePartTheTimerHasReached(int level, bool night)
	{
		// The cheat chord fills the power-up bar at 130 s; the night power-up runs 44 s, over the halfway point.
		string data = HostRun.AtLevel(level);
		File.WriteAllText(Path.Combine(data, "registry.txt"), "DEFAULT=1\n");
		string screen = HostRun.Screens(HostRun.Run(HostRun.ToLevel(level) + Play + "wait 130\nkey LeftControl+LeftShift+F3\nwait 1\n"
			+ "click FilledBarPowerUpTimeController\nwait 60\nscreen\n", data))[0];
		Assert.All(night ? NightGrounds : DayGrounds, ground => Assert.Contains(ground, screen));
		Assert.All(night ? DayGrounds : NightGrounds, ground => Assert.DoesNotContain(ground, screen));
	}

	[Fact]
	public void ItSnowsOnLevelThirtyThreeWhichPlaysAtNight()
	{
		// Levels 31 to 40 are the snowy ones; level 33's list is "n".
		string output = HostRun.Run(HostRun.ToLevel(33) + Play + "screen\n", HostRun.AtLevel(33));
		string level = output.Substring(output.IndexOf("[unity] scene Leveling loaded"));
		Assert.Contains("[render] SnowParticles emits", level);
		Assert.Contains("[audio] ambience ambience_snow plays", level);
		Assert.Contains("[audio] music BGMNight plays", level);
		string screen = HostRun.Screens(output)[0];
		Assert.Contains("DayAndNightText \"n\"", screen);
		Assert.All(NightGrounds, ground => Assert.Contains(ground, screen));
		Assert.All(DayGrounds, ground => Assert.DoesNotContain(ground, screen));
	}
}
