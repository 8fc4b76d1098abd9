using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Level 6, entered from the world map by a player whose game has levels 1 to 6 open: two witches
/// curse the house and the sawmill near them, a wizard cures what they cursed, and the camps grow.
/// </summary>
public class LevelSixJobTests
{
	// The dialog skipped, the notification's OK, the start click, the tutorial skipped.
	const string ToPlay = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 2\nmouse\nwait 2\nclick TutoSkip\nwait 1\n";

	static string Run(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(6) + commands, data ?? HostRun.AtLevel(6));
	}

	static int Count(string screen, string name)
	{
		return screen.Split('\n').Count(line => line == "  " + name);
	}

	[Fact]
	public void TheNotificationTellsOfTheWitchAndTheTutorialGoesOnWhenTheTipsClose()
	{
		string[] screens = HostRun.Screens(Run("wait 1\nmouse\nscreen\nclick DialogSkip\nwait 3\nscreen\nclick NotificationOK\nwait 2\nmouse\nwait 2\nscreen\n"
			+ "click TipsButton\nwait 1\nscreen\nclick TipsClose\nwait 1\nscreen\nclick TutoOK\nwait 1\nscreen\n"));
		Assert.Contains("TextOtherLabel \"A witch lives near our village. She curses our buildings.\"", screens[0]);
		Assert.Contains("NotificationText \"A witch! She freezes houses and poisons other buildings. Wizards cure them.\"", screens[1]);
		Assert.Contains("TutoText \"Read the tips of this level first.\"", screens[2]);
		Assert.DoesNotContain("TimerText \"4:00\"", screens[2]); // this step lets the timer run
		Assert.Contains("TipsText \"The witch freezes houses", screens[3]);
		Assert.Contains("TutoText \"Click a cursed building and a wizard cures it with mana.\"", screens[4]);
		Assert.DoesNotContain("TutoText", screens[5]);
	}

	[Fact]
	public void TheWitchesFreezeTheHouseAndPoisonTheSawmillAndTheWizardCuresBoth()
	{
		string[] screens = HostRun.Screens(Run(ToPlay + "wait 28\nover Wood1\nwait 1\nscreen\noff\nclick House1Frozen\nclick Wood1\nwait 12\nover Wood1\nwait 1\nscreen\n"));
		Assert.Contains("\n  House1Frozen\n", screens[0]);
		Assert.Contains("\n  Wood1\n  Wood1Text\n  Poison\n", screens[0]);
		Assert.Contains("ClearNameText \"Clear\"", screens[0]); // the sawmill's cure: a wizard and 5 mana
		Assert.Contains("\n  Needwizard\n", screens[0]);
		Assert.DoesNotContain("House1Frozen", screens[1]);
		Assert.Contains("\n  House1\n", screens[1]);
		Assert.Contains("ClearNameText \"Upgrade\"", screens[1]); // a sawmill again
		Assert.Contains("ManaValueText \"5\"", screens[1]);
	}

	[Fact]
	public void AClickOnAWitchInHerSpellBreaksTheCurse()
	{
		string output = Run(ToPlay + string.Concat(Enumerable.Repeat("click WitchButton#1\nclick WitchButton#2\nwait 1\n", 31)) + "screen\n");
		string screen = HostRun.Screens(output)[0];
		Assert.Equal(2, output.Split("[audio] sound witchPain plays").Length - 1);
		Assert.DoesNotContain("witchBuilding", output);
		Assert.Contains("\n  House1\n", screen);
		Assert.Contains("\n  Wood1\n  Wood1Text\n  Objective\n", screen);
	}

	[Fact]
	public void UpgradedCampsAddAWorkerAndAWizardAndCuringTheWindmillWins()
	{
		string data = HostRun.AtLevel(6);
		string output = Run(ToPlay + "screen\nclick Worker1\nclick WizardCamp1\nwait 10\nscreen\nclick Food1\nwait 15\nscreen\nclick Continue\nwait 5\nclick LevelDot7\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Equal(2, Count(screens[0], "WorkerButton"));
		Assert.Equal(1, Count(screens[0], "WizardButton"));
		Assert.Equal(3, Count(screens[1], "WorkerButton"));
		Assert.Equal(2, Count(screens[1], "WizardButton"));
		Assert.Contains("TaskSlot2 [disabled]", screens[1]);
		Assert.DoesNotContain("TaskSlot1 [disabled]", screens[1]);
		Assert.Contains("TaskSlot1 [disabled]", screens[2]);
		Assert.Contains("StatisticTime", screens[2]);
		Assert.Contains("\"openedLevel\": 7,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot7")));
	}

	[Fact]
	public void AWitchLeavesTheSawmillThatAQueuedUpgradeWaitsFor()
	{
		// Cheat mode's resources; both workers go to the camps, so the sawmill's upgrade waits in the
		// queue when the witches come: the house is frozen, the sawmill is left alone and upgraded.
		string data = HostRun.AtLevel(6);
		File.WriteAllText(Path.Combine(data, "registry.txt"), "DEFAULT=1\n");
		string output = Run(ToPlay + "key LeftControl+LeftShift+F2\nwait 11\nclick Worker1\nclick WizardCamp1\nwait 1\nclick Wood1\nwait 20\nscreen\n", data);
		Assert.Equal(1, output.Split("[audio] sound witchBuilding plays").Length - 1);
		Assert.Contains("\n  Wood2\n", HostRun.Screens(output)[0]);
	}
}
