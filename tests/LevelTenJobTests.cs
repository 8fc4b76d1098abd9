using System.IO;
using Xunit;

/// <summary>
/// Level 10, entered from the world map by a player whose game has levels 1 to 10 open. A fairy
/// knows where two piles of gold and a house site are hidden; a wizard waits by a frozen castle.
/// </summary>
public class LevelTenJobTests
{
	const string Play = "click DialogSkip\nwait 3\nmouse\nwait 2\n";

	static string Run10(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(10) + Play + commands, data ?? HostRun.AtLevel(10));
	}

	[Fact]
	public void TheFrozenCastleIsOutOfReachWhileNoBigStoneWallIsBroken()
	{
		string[] screens = HostRun.Screens(Run10("click BlockCastle\nwait 0.3\nscreen\n"));
		Assert.Contains("PathNameText \"The path is blocked\"", screens[0]);
		Assert.Contains("\n  BlockCastle\n", screens[0]);
		Assert.DoesNotContain("CastleComplete", screens[0]);
	}

	[Fact]
	public void TradingWithTheFairyRevealsTheHiddenGoldAndHouseAndBuildingItWins()
	{
		// Two bushes (3 food each) and a tree (5 wood) pay the fairy (5 food, 3 wood) and leave the
		// house its 1 food and 2 wood; the stone (3) and the revealed gold (5 a pile) pay the rest.
		string data = HostRun.AtLevel(10);
		string output = Run10("click DirectGold\nclick DirectSmallFood\nclick DirectSmallFood#1\nclick DirectWood\nclick DirectStone\nwait 10\n"
			+ "click FairyButton\nwait 12\nscreen\nclick DirectGold\nclick DirectGold#1\nwait 10\nscreen\nclick House\nwait 15\nscreen\n"
			+ "click Continue\nwait 5\nclick LevelDot11\n", data);
		string[] screens = HostRun.Screens(output);
		int traded = output.IndexOf("tap FairyButton");
		Assert.Contains("tap DirectGold refused: collider disabled", output.Substring(0, traded));
		Assert.Contains("[render] GroundCover hidden", output.Substring(traded));
		Assert.DoesNotContain("\n  FairyBlue\n", screens[1]);
		Assert.Contains("TaskSlot1Text \"Collect the hidden gold (2)\"", screens[0]);
		Assert.Contains("TaskSlot1 [disabled]", screens[1]);
		Assert.Contains("GoldValueText \"10\"", screens[1]);
		Assert.Contains("TaskSlot2 [disabled]", screens[2]);
		Assert.Contains("StatisticTime", screens[2]);
		Assert.Contains("\"openedLevel\": 11,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.True(output.LastIndexOf("[unity] scene WorldMap loaded") > output.IndexOf("tap Continue"), output);
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot11")));
	}
}
