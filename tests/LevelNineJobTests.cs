using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Level 9, entered from the world map by a player whose game has levels 1 to 9 open. A worker
/// starts trapped in a rock pen whose door is a portal; the other portal stands by the camp. A
/// food seller trades gold for the food the unfinished boat needs. The level plays at night, when
/// the mana flower is open.
/// </summary>
public class LevelNineJobTests
{
	const string Play = "click DialogSkip\nwait 3\nmouse\nwait 2\n";

	static string Run9(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(9) + Play + commands, data ?? HostRun.AtLevel(9));
	}

	[Fact]
	public void ClosedPortalsKeepTheWorkerShutInAndOpenOnesCarryHimToTheOtherPortal()
	{
		// Each gathered gold makes the free worker's return check the trapped one's way home.
		string output = Run9("click DirectGold\nwait 6\nscreen\nkey O\nwait 1\nscreen\nclick DirectGold\nwait 12\nscreen\n");
		string[] screens = HostRun.Screens(output);
		Assert.DoesNotContain("  Portal\n", screens[0]);
		Assert.Contains("GoldValueText \"3\"", screens[0]);
		Assert.DoesNotContain("TaskSlot2 [disabled]", screens[0]);
		Assert.Contains("\n  Portal\n", screens[1]);
		int opened = output.LastIndexOf("tap DirectGold");
		Assert.DoesNotContain("sound teleport", output.Substring(0, opened));
		Assert.Contains("sound teleport2 plays", output.Substring(opened));
		Assert.Contains("TaskSlot2 [disabled]", screens[2]);
	}

	[Fact]
	public void TheSellerTradesGoldForTheBoatsFoodAndFinishingTheBoatWins()
	{
		string data = HostRun.AtLevel(9);
		string output = Run9("key O\nclick DirectGold\nclick DirectGold#1\nwait 12\nclick SellerButtonFood\nwait 12\nscreen\n"
			+ "click BlockBoat\nwait 12\nscreen\nclick Continue\nwait 5\nclick LevelDot10\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Contains("FoodValueText \"200\"", screens[0]);
		Assert.Contains("GoldValueText \"0\"", screens[0]);
		Assert.Contains("\n  BoatComplete\n", screens[1]);
		Assert.DoesNotContain("\n  BlockBoat\n", screens[1]);
		Assert.Contains("StatisticTime", screens[1]);
		Assert.Contains("\"openedLevel\": 10,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.True(output.LastIndexOf("[unity] scene WorldMap loaded") > output.IndexOf("tap Continue"), output);
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot10")));
	}

	[Fact]
	public void TheManaFlowerGivesManaStaysAndFillsThePowerUpBar()
	{
		string[] screens = HostRun.Screens(Run9("screen\nclick DirectFlowerMana\nwait 4\nscreen\nwait 4\nscreen\n"));
		float[] bar = screens.Select(screen => float.Parse(Regex.Match(screen, @"PowerUpBar \[([^\]]+)\]").Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
		Assert.Contains("ManaValueText \"2\"", screens[1]);
		Assert.Contains("\n  DirectFlowerMana\n", screens[2]);
		Assert.True(bar[1] - bar[0] > 1.5f * (bar[2] - bar[1]), string.Join(" ", bar)); // the pick adds more than 4 s of time
	}
}
