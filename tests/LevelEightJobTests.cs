using System.IO;
using Xunit;

/// <summary>
/// Level 8, entered from the world map by a player whose game has levels 1 to 8 open. A river
/// (hidden rocks on the walk grid) rings the island with the gold; its broken bridge is the only
/// way over. Rocks wall in a trapped worker; a broken road is the gap in that wall.
/// </summary>
public class LevelEightJobTests
{
	const string Play = "click DialogSkip\nwait 3\nmouse\nwait 2\n";
	// 5 food and 4 stone pay the road (4 and 4); two bushes (3 food each) and a tree (5 wood) the
	// bridge (4 food and 4 wood).
	const string ForRoad = "click DirectFood\nclick DirectStone\nwait 8\n";
	const string ForBridge = "click DirectSmallFood\nclick DirectSmallFood#1\nclick DirectWood\nwait 12\n";

	static string Run8(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(8) + Play + commands, data ?? HostRun.AtLevel(8));
	}

	[Fact]
	public void AWalledInWorkerStartsTrappedAndIsFreedWhenTheRoadIsCleared()
	{
		// Each job of the free worker ends with a check of the trapped one's way home.
		string[] screens = HostRun.Screens(Run8(ForRoad + "screen\nclick BlockRoad2\nwait 10\nscreen\n"));
		Assert.Contains("StoneValueText \"4\"", screens[0]);
		Assert.DoesNotContain("TaskSlot2 [disabled]", screens[0]);
		Assert.Contains("TaskSlot2 [disabled]", screens[1]);
		Assert.DoesNotContain("\n  BlockRoad2\n", screens[1]);
	}

	[Fact]
	public void TheGoldBeyondTheRiverIsBlockedUntilTheBridgeIsRepairedAndCollectingItWins()
	{
		string data = HostRun.AtLevel(8);
		string output = Run8("click DirectGold\nwait 0.3\nscreen\n" + ForRoad + "click BlockRoad2\n" + ForBridge
			+ "click BlockBridge\nwait 10\nscreen\nclick DirectGold\nclick DirectGold#1\nwait 15\nscreen\nclick Continue\nwait 5\nclick LevelDot9\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Contains("PathNameText \"The path is blocked\"", screens[0]);
		Assert.Contains("\n  WrongMark\n", screens[0]);
		Assert.Contains("\n  BridgeComplete\n", screens[1]);
		Assert.Contains("TaskSlot1 [disabled]", screens[1]);
		Assert.Contains("GoldValueText \"10\"", screens[2]);
		Assert.Contains("StatisticTime", screens[2]);
		Assert.Contains("\"openedLevel\": 9,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.True(output.LastIndexOf("[unity] scene WorldMap loaded") > output.IndexOf("tap Continue"), output);
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot9")));
	}
}
