using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Levels 11 to 22, each entered from the world map by a player whose game has levels 1 to N
/// open: 11 a sawmill built and upgraded (day, then night); 12 the green fairy and what she hides;
/// 13 a house built by a witch; 14 a broken bridge and road; 15 big stone past the mud and a
/// quarry; 16 a worker shut in behind a portal; 17 the boat; 18 a poisoned gold foundry and the
/// mana flowers of the night; 19 goblins and a tower by the big gold; 20 the big stone wall, the
/// frozen castle and the airship; 21 the wood and food sellers; 22 a night with a bigger camp.
/// </summary>
public class LevelsElevenToTwentyTwoJobTests
{
	const string Start = "mouse\nwait 2\n";
	const string Notice = "click NotificationOK\nwait 1\n";

	static string Run(int level, string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(level) + "click DialogSkip\nwait 3\n" + commands, data ?? HostRun.AtLevel(level));
	}

	// The fill of the big stone wall's own bar (the lead worker's, once all four are there).
	static float WallBar(string screen)
	{
		return float.Parse(Regex.Match(screen, @"\n  ProgressBar \[([^\]]+)\]").Groups[1].Value, CultureInfo.InvariantCulture);
	}

	[Theory]
	[InlineData(11, Start + "click Wood\nclick DirectWood\nclick DirectWood#1\nwait 10\nclick Wood1\nwait 10\nclick DirectAutoWood\nclick BlockWood\nwait 12\n")]
	[InlineData(12, Start + "click DirectSmallFood\nclick DirectSmallFood#1\nwait 6\nclick FairyButton\nwait 12\nclick DirectGold\nclick DirectGold#1\nclick BlockStone\nwait 20\n")]
	[InlineData(13, Notice + Start + "click House\nclick DirectGold\nwait 12\n")]
	[InlineData(14, Start + "click DirectWood\nclick DirectStone\nwait 8\nclick DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nclick BlockBridge2\nclick BlockRoad\nwait 14\n")]
	[InlineData(15, Start + "click Stone\nclick BlockBigStone\nwait 16\n")]
	[InlineData(16, Notice + Start + "click DirectGold\nwait 8\nkey O\nclick DirectGold\nwait 6\n")]
	[InlineData(17, Start + "click DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nclick BlockBoat\nwait 14\n")]
	[InlineData(18, Start + "click Gold1\nclick DirectFlowerMana2\nclick DirectFlowerMana\nwait 12\n")]
	[InlineData(19, Start + "click Tower\nclick BlockBigGold\nwait 14\nclick BlockBigGold\nwait 13\nclick BlockBigGold\nwait 13\n")]
	[InlineData(20, Start + "click BlockStone2\nwait 22\nclick BlockCastle\nclick AirShip\nwait 15\nclick AirShip1\nwait 25\n")]
	[InlineData(21, Notice + Start + "click DirectGold\nclick DirectStone\nwait 8\nclick SellerButtonWood\nclick SellerButtonFood\nwait 14\nclick DirectWood\nwait 8\n")]
	[InlineData(22, Start + "click DirectStone\nclick DirectSmallFood\nwait 8\nclick Worker1\nclick BlockRoad\nclick DirectFlowerMana\nwait 12\n")]
	public void TheLevelIsWonByItsObjectivesAndOpensTheNext(int level, string commands)
	{
		string data = HostRun.AtLevel(level);
		string output = Run(level, commands + "screen\n", data);
		string screen = HostRun.Screens(output).Last();
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("StatisticTime", screen);
		Assert.Contains("\"openedLevel\": " + (level + 1) + ",", File.ReadAllText(Path.Combine(data, "save0.dat")));
	}

	[Fact]
	public void TheFreedFairyOfLevelTwelveSparklesAndUncoversTheGround()
	{
		string output = Run(12, Start + "click DirectSmallFood\nclick DirectSmallFood#1\nwait 6\nclick FairyButton\nwait 7\nscreen\nwait 3\n");
		Assert.Contains("EffectFairy12", HostRun.Screens(output)[0]);
		Assert.Contains("[render] GroundCover hidden", output.Substring(output.IndexOf("tap FairyButton")));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void LevelsThirteenSixteenAndTwentyOneShowTheirNoticeBeforeTheClickToStart()
	{
		foreach (var notice in new[] {
			(13, "A witch! She curses the buildings near her. Click her to break the curse."),
			(16, "Teleports move your workers between open portals."),
			(21, "Sellers trade their goods. Click a seller to trade.") })
		{
			string[] screens = HostRun.Screens(Run(notice.Item1, "screen\n" + Notice + "screen\n"));
			Assert.Contains("NotificationText \"" + notice.Item2 + "\"", screens[0]);
			Assert.DoesNotContain("\"Click to start\"", screens[0]);
			Assert.Contains("\"Click to start\"", screens[1]);
		}
	}

	[Fact]
	public void AfterTheWinOnLevelSeventeenTheWorkersBoardTheBoatAndItSailsOff()
	{
		string[] screens = HostRun.Screens(Run(17, Start + "click DirectSmallFood\nclick DirectSmallFood#1\nwait 8\nclick BlockBoat\nwait 9\nscreen\nwait 8\nscreen\n"));
		Assert.Contains("\n  BoatComplete\n", screens[0]);
		Assert.Equal(2, Regex.Matches(screens[0], "\n  WorkerButton\n").Count);
		Assert.Contains("StatisticTime", screens[1]);
		Assert.Contains("\n  Boat2Complete\n", screens[1]);
		Assert.DoesNotContain("BoatComplete", screens[1]);
		Assert.DoesNotContain("WorkerButton", screens[1]); // they went aboard
	}

	[Fact]
	public void OnLevelTwentyTheFourWorkersBreakTheWallTogetherAndOnlyThenTheWizardThawsTheCastle()
	{
		string[] screens = HostRun.Screens(Run(20, Start + "click BlockCastle\nwait 0.3\nscreen\nclick BlockStone2\nwait 5\nscreen\nwait 2\nscreen\nwait 14\nscreen\n"
			+ "click BlockCastle\nwait 18\nscreen\n"));
		Assert.Contains("PathNameText \"The path is blocked\"", screens[0]);
		Assert.Contains("FoodValueText \"0\"", screens[1]); // the wall took 50 food, 100 wood and 100 gold
		Assert.Equal(2f / 12f, WallBar(screens[2]) - WallBar(screens[1]), 2); // twelve seconds of work, begun once all four stand at it
		Assert.DoesNotContain("\n  BlockStone2\n", screens[3]);
		Assert.Contains("TaskSlot1 [disabled]", screens[3]);
		Assert.Contains("\n  CastleComplete\n", screens[4]);
		Assert.DoesNotContain("\n  BlockCastle\n", screens[4]);
		Assert.Contains("TaskSlot2 [disabled]", screens[4]);
		Assert.Contains("ManaValueText \"0\"", screens[4]); // the castle's 100 mana
	}
}
