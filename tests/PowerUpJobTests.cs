using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The power-ups of levels 2 to 10, entered from the world map: the bar that fills during play and
/// charges the icons of the level's PowerUp.txt row at their points, mana that adds to it, a click on
/// a charged icon that starts its power-up until the icon has drained, what each one does while it
/// runs, and the trophy of its first use.
/// </summary>
public class PowerUpJobTests
{
	// The dialog skipped, the notification's OK, the start click, the tutorial skipped.
	static readonly Dictionary<int, string> Start = new Dictionary<int, string>
	{
		[2] = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 1\nmouse\nwait 2\nclick TutoSkip\nwait 1\n",
		[4] = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 1\nmouse\nwait 2\n",
		[6] = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 2\nmouse\nwait 2\nclick TutoSkip\nwait 1\n",
		[7] = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 2\nmouse\nwait 2\n",
		[9] = "click DialogSkip\nwait 3\nmouse\nwait 2\n",
		[10] = "click DialogSkip\nwait 3\nmouse\nwait 2\n",
	};

	// Cheat mode's chord that fills the bar (the bar's own filling is PowerUpBarFills...'s).
	const string FillBar = "key LeftControl+LeftShift+F3\nwait 1\n";

	static string Run(int level, string commands, bool cheat = false)
	{
		string data = HostRun.AtLevel(level);
		if (cheat)
			File.WriteAllText(Path.Combine(data, "registry.txt"), "DEFAULT=1\n");
		return HostRun.Run(HostRun.ToLevel(level) + Start[level] + commands, data);
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// A progress bar's value as `screen` prints it (an icon with its place on the bar first).
	static float Value(string screen, string name)
	{
		Match match = Regex.Match(screen, "\n  " + name + @"( at \([^)]*\))? \[([^\]]+)\]");
		Assert.True(match.Success, name + " in\n" + screen);
		return Number(match.Groups[2].Value);
	}

	static string Place(string screen, string icon)
	{
		return Regex.Match(screen, "\n  " + icon + @" at (\([^)]*\))").Groups[1].Value;
	}

	static int Count(string screen, string name)
	{
		return Regex.Matches(screen, "(?m)^  " + name + "$").Count;
	}

	static int Counter(string screen, string kind)
	{
		return int.Parse(Regex.Match(screen, kind + "ValueText \"([0-9]+)\"").Groups[1].Value);
	}

	// The fill of the bar of the worker at work (0 when nobody is).
	static float WorkBar(string screen)
	{
		return Regex.Matches(screen, @"WorkerProgressBar \[([^\]]+)\]").Select(m => Number(m.Groups[1].Value))
			.Where(value => value < 1f).DefaultIfEmpty(0f).Max();
	}

	// The worker's bar on the big gold, half a second apart: how much of it a second of work fills.
	static float MiningRate(string[] screens)
	{
		Assert.True(WorkBar(screens[0]) > 0f && WorkBar(screens[1]) > 0f, "no mining seen");
		return (WorkBar(screens[1]) - WorkBar(screens[0])) / 0.5f;
	}

	// Half-second looks: the time from the last one with the mining bar running to the first with
	// the gold at home, the worker's walk back from the big gold.
	static float WalkHome(string[] screens)
	{
		int mined = Array.FindLastIndex(screens, screen => WorkBar(screen) > 0f);
		int home = Array.FindIndex(screens, screen => Counter(screen, "Gold") > Counter(screens[0], "Gold"));
		Assert.True(mined >= 0 && home > mined, "no mining seen, then the gold at home");
		return (home - mined) * 0.5f;
	}

	static string HalfSeconds(int count)
	{
		return string.Concat(Enumerable.Repeat("wait 0.5\nscreen\n", count));
	}

	/// <summary>A power-up: the level whose row offers it, what the player does before the click and
	/// while it runs (Probe, and AfterProbe once it has ended), how long it runs (PowerUpBehave's
	/// time), the trophy of its first use, and whether the probe's screens show its effect.</summary>
	public class PowerUp
	{
		public int Level;
		public string Setup = "";
		public string Probe = "screen\n";
		public string AfterProbe;
		public float Time;
		public string Trophy;
		public Func<string[], bool> Seen;
	}

	static readonly Dictionary<string, PowerUp> PowerUps = new Dictionary<string, PowerUp>
	{
		// Faster building: the bar of the worker mining the big gold fills 0.4 a second, not 0.2.
		["Axe"] = new PowerUp
		{
			Level = 2, Time = 30f, Trophy = "Use the build up power-up",
			Probe = "click BlockBigGold\nwait 5\nscreen\nwait 0.5\nscreen\n",
			Seen = s => MiningRate(s) > 0.3f,
		},
		// Faster walking: the worker carries the mined gold home in 2.5 s, not 4 s.
		["GoldenShoes"] = new PowerUp
		{
			Level = 2, Time = 30f, Trophy = "Use the speed up power-up",
			Probe = "click BlockBigGold\n" + HalfSeconds(30),
			Seen = s => WalkHome(s) < 3.5f,
		},
		// The big gold, mined once, is whole again; after it, a mining takes a form off again.
		["Gold"] = new PowerUp
		{
			Level = 4, Time = 1f, Trophy = "Use the gold power-up",
			Setup = "click BlockBigGold\nwait 13\n",
			AfterProbe = "click BlockBigGold\nwait 13\nscreen\n",
			Seen = s => s[0].Contains("\n  BlockBigGoldText"),
		},
		// The goblin on its way to the big gold stands still: the gold is untouched 6 s later.
		["Freeze"] = new PowerUp
		{
			Level = 4, Time = 10f, Trophy = "Use the freeze power-up",
			Setup = "wait 20\nclick TutoSkip\nwait 0.5\n",
			Probe = "wait 5\nscreen\n",
			Seen = s => s[0].Contains("\n  BlockBigGoldText") && Count(s[0], "GoblinButton") == 1,
		},
		// Double production: the sawmill's wood gives 6, not 3, and a sparkle is over each of the four
		// producing buildings (the witches poison the sawmill later, so its production after is not seen).
		["Multiplier"] = new PowerUp
		{
			Level = 6, Time = 35f, Trophy = "Use the double production power-up",
			Probe = "wait 7\nclick DirectAutoWood\nwait 8\nscreen\n",
			Seen = s => Counter(s[0], "Wood") == 16 && Regex.Matches(s[0], "\n  EffectMultiplier").Count == 4,
		},
		// The level timer stops.
		["Hourglass"] = new PowerUp
		{
			Level = 7, Time = 20f, Trophy = "Use the hourglass power-up",
			Probe = "screen\nwait 5\nscreen\n",
			Seen = s => Regex.Match(s[0], "TimerText \"[^\"]+\"").Value == Regex.Match(s[1], "TimerText \"[^\"]+\"").Value,
		},
		// An extra worker at the house.
		["Duplicator"] = new PowerUp
		{
			Level = 7, Time = 20f, Trophy = "Use the duplicator power-up",
			Seen = s => Count(s[0], "Worker") == 3,
		},
		// The portals open.
		["Teleport"] = new PowerUp
		{
			Level = 9, Time = 45f, Trophy = "Use the teleport power-up",
			Seen = s => Count(s[0], "Portal") == 2,
		},
		// Night: the night ground replaces the day's once the 2 s fade is over.
		["TimeController"] = new PowerUp
		{
			Level = 10, Time = 40f, Trophy = "Use the time controller power-up",
			Probe = "wait 3\nscreen\n",
			Seen = s => Count(s[0], "GroundNight") == 1 && Count(s[0], "Ground") == 0,
		},
		// The magnet has no effect in the game's code: only its icon runs and its trophy counts.
		["Magnet"] = new PowerUp
		{
			Level = 10, Time = 30f, Trophy = "Use the magnet power-up",
		},
	};

	static float Seconds(string commands)
	{
		return Regex.Matches(commands, @"wait ([0-9.]+)").Sum(m => Number(m.Groups[1].Value));
	}

	[Theory]
	[InlineData("Axe")]
	[InlineData("GoldenShoes")]
	[InlineData("Gold")]
	[InlineData("Freeze")]
	[InlineData("Multiplier")]
	[InlineData("Hourglass")]
	[InlineData("Duplicator")]
	[InlineData("Teleport")]
	[InlineData("TimeController")]
	[InlineData("Magnet")]
	public void AClickOnTheChargedIconRunsThePowerUpForItsTimeWithItsEffect(string name)
	{
		PowerUp powerUp = PowerUps[name];
		string icon = "PowerUp" + name;
		string after = powerUp.AfterProbe ?? powerUp.Probe;
		// The icon drains from 0.99 at 0.9031792 / time a second: it is empty after 1.096 times the time.
		// The probe starts a second after the click, the after probe a second after the icon is empty.
		float drained = 0.99f * powerUp.Time / 0.9031792f;
		float wait = drained - Seconds(powerUp.Probe);
		string output = Run(powerUp.Level, FillBar + powerUp.Setup + "screen\nclick FilledBar" + icon + "\nwait 1\nscreen\n" + powerUp.Probe
			+ "wait " + wait.ToString("0.00", CultureInfo.InvariantCulture) + "\n" + after + "screen\n", true);
		string[] screens = HostRun.Screens(output);
		int during = Regex.Matches(powerUp.Probe, "screen").Count, afterwards = Regex.Matches(after, "screen").Count;
		Assert.Equal(3 + during + afterwards, screens.Length);

		Assert.Equal(1f, Value(screens[0], icon)); // charged
		Assert.Contains("sound clickBonus plays", output.Substring(output.IndexOf("tap FilledBar" + icon)));
		Assert.Equal(0.99f - 0.9031792f / powerUp.Time * 1.02f, Value(screens[1], icon), 3); // the click's frame and a second gone
		Assert.Contains("Text1Text \"" + powerUp.Trophy + "\"", screens[1]);
		Assert.InRange(Value(screens[1 + during], icon), 0.01f, 0.98f); // still running at the probe's last look
		float ended = Value(screens.Last(), icon);
		Assert.True(ended == 0f || ended == 1f, icon + " still runs: " + ended); // empty, or charged again by the bar
		if (powerUp.Seen != null)
		{
			Assert.True(powerUp.Seen(screens.Skip(2).Take(during).ToArray()), name + " not seen while it runs:\n" + string.Join("\n", screens.Skip(2).Take(during)));
			Assert.False(powerUp.Seen(screens.Skip(2 + during).Take(afterwards).ToArray()), name + " still seen after it:\n" + string.Join("\n", screens.Skip(2 + during).Take(afterwards)));
		}
	}

	[Fact]
	public void ThePowerUpBarFillsDuringPlayAndChargesEachIconAtItsPoint()
	{
		// Level 2's row: Axe at a quarter of the bar, GoldenShoes at two thirds; the bar fills in 266 s.
		string output = Run(2, "screen\nwait 30\nscreen\nwait 40\nscreen\nwait 120\nscreen\n");
		string[] screens = HostRun.Screens(output);
		Assert.Equal("(67.5, 0.0, -2.0)", Place(screens[0], "PowerUpAxe"));
		Assert.Equal("(180.0, 0.0, -2.0)", Place(screens[0], "PowerUpGoldenShoes"));
		Assert.Equal(0.09031792 / 24, (Value(screens[1], "PowerUpBar") - Value(screens[0], "PowerUpBar")) / 30, 4);
		Assert.Equal(0f, Value(screens[1], "PowerUpAxe"));
		Assert.Equal(1f, Value(screens[2], "PowerUpAxe"));
		Assert.Equal(0f, Value(screens[2], "PowerUpGoldenShoes"));
		Assert.Equal(1f, Value(screens[3], "PowerUpGoldenShoes"));
		Assert.Equal(2, Regex.Matches(output, "sound powerFull plays").Count);
	}

	[Fact]
	public void AManaFlowerPickAddsToThePowerUpBar()
	{
		// Level 9 plays at night, when the flower is open: each pick adds 2 s of 240 at once.
		string[] screens = HostRun.Screens(Run(9, "screen\nwait 4\nscreen\nclick DirectFlowerMana\nwait 4\nscreen\n"));
		float filling = Value(screens[1], "PowerUpBar") - Value(screens[0], "PowerUpBar");
		Assert.Equal(2.0 / 240, Value(screens[2], "PowerUpBar") - Value(screens[1], "PowerUpBar") - filling, 3);
		Assert.Contains("ManaValueText \"2\"", screens[2]);
	}

	[Fact]
	public void AClickOnAnIconThatIsNotReadyDoesNothing()
	{
		// At the start the axe is not charged; once charged and clicked it runs, and a click while it runs
		// does nothing either.
		string output = Run(2, "screen\nclick FilledBarPowerUpAxe\nwait 1\nscreen\nclick BlockBigGold\nwait 5\nscreen\nwait 0.5\nscreen\n"
			+ FillBar + "click FilledBarPowerUpAxe\nwait 1\nscreen\nclick FilledBarPowerUpAxe\nwait 1\nscreen\n", true);
		string[] screens = HostRun.Screens(output);
		int filled = output.IndexOf("tap FilledBarPowerUpAxe", output.IndexOf("tap BlockBigGold"));
		Assert.Contains("tap FilledBarPowerUpAxe", output.Substring(0, filled));
		Assert.DoesNotContain("clickBonus", output.Substring(0, filled));
		Assert.Equal(0f, Value(screens[1], "PowerUpAxe"));
		Assert.DoesNotContain("Text1Text", screens[1]); // no trophy
		Assert.Equal(0.2, MiningRate(screens.Skip(2).ToArray()), 2); // mining at its own pace
		Assert.Single(Regex.Matches(output.Substring(filled), "clickBonus"));
		Assert.True(Value(screens[5], "PowerUpAxe") < Value(screens[4], "PowerUpAxe")); // draining on, not started again
	}

	[Fact]
	public void APowerUpsFirstUseEarnsItsTrophyOnce()
	{
		// The hourglass used, then used again when the bar has charged it again; the level left for the
		// main menu's Extra.
		string data = HostRun.AtLevel(7);
		File.WriteAllText(Path.Combine(data, "registry.txt"), "DEFAULT=1\n");
		string output = HostRun.Run(HostRun.ToLevel(7) + Start[7] + FillBar + "click FilledBarPowerUpHourglass\nwait 1\nscreen\nwait 25\nscreen\n"
			+ "click FilledBarPowerUpHourglass\nwait 1\nscreen\nclick PauseButton\nwait 1\nclick Map\nwait 1\nclick MapYes\nwait 5\n"
			+ "click MenuButton\nwait 5\nclick Achievement_Button_MainMenu\nwait 1\nscreen\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Contains("Text1Text \"Use the hourglass power-up\"", screens[0]);
		Assert.Equal(1f, Value(screens[1], "PowerUpHourglass"));
		Assert.Equal(2, Regex.Matches(output, "sound clickBonus plays").Count);
		int second = output.LastIndexOf("tap FilledBarPowerUpHourglass");
		Assert.DoesNotContain("popAchievementUp", output.Substring(second));
		Assert.Contains("ExtraAchievement25 \"Use the hourglass power-up (earned)\"", screens[3]);
		Assert.Contains("ExtraAchievement24 \"Use the build up power-up\"\n", screens[3]);
		string save = File.ReadAllText(Path.Combine(data, "save0.dat"));
		Assert.Equal(2, Regex.Matches(save, "\"25_Time_Freezer\": 1,").Count); // earned, counted once
	}

	[Fact]
	public void TheIconsTakeTheirPointsUnderACommaDecimalLocale()
	{
		// Level 10's icons at 50, 120 and 200 s of the bar's 240 s, the first and last kept as 49.999996
		// and 199.99998.
		string output = HostRun.Run(HostRun.ToLevel(10) + Start[10] + "screen\n", HostRun.AtLevel(10), "LC_ALL=de_DE.UTF-8");
		string screen = HostRun.Screens(output)[0];
		Assert.Equal("(56.2, 0.0, -2.0)", Place(screen, "PowerUpAxe"));
		Assert.Equal("(225.0, 0.0, -2.0)", Place(screen, "PowerUpMagnet"));
	}
}
