using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Levels 23 to 34, each entered from the world map by a player whose game has levels 1 to N open:
/// 23 a troll in the gate of a fort with gold inside, 24 a fairy hiding stone, 25 a wizard curing
/// poisoned buildings, 26 a goblin camp knocked down, 27 mana flowers by night, 28 goblins at the
/// big gold, 29 a tower guarding a house from a witch, 30 a camp upgrade and a gold foundry, and the
/// snow levels 31 (a stone seller and a quarry), 32 (a worker walled in behind a broken road), 33
/// (gold behind a closed portal, at night) and 34 (a gold seller and the big stone).
/// </summary>
public class LevelsTwentyThreeToThirtyFourJobTests
{
	// The levels whose dialog ends with a notification before the click to start.
	static readonly int[] Notified = { 25, 29 };

	// The dialog skipped, the notification's OK where there is one, the start click.
	static string Start(int level)
	{
		return "click DialogSkip\nwait 3\n" + (Notified.Contains(level) ? "click NotificationOK\nwait 1\n" : "") + "mouse\nwait 2\n";
	}

	static string Run(int level, string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(level) + Start(level) + commands, data ?? HostRun.AtLevel(level));
	}

	[Theory]
	// The fed troll leaves the gate; the gold inside.
	[InlineData(23, "click DirectSmallFood\nwait 4\nclick TrollButton\nwait 20\nclick DirectGold\nclick DirectGold#1\nwait 15\n")]
	// Wood pays the fairy (4 food, 2 wood); the stone she shows.
	[InlineData(24, "click DirectWood\nwait 6\nclick FairyButton\nwait 8\nclick DirectStone\nclick DirectStone#1\nwait 15\n")]
	// Mana, then the wizard cures the windmill and the sawmill (5 mana each).
	[InlineData(25, "click DirectMana\nclick DirectMana#1\nwait 12\nclick Food1\nclick Wood1\nwait 18\n")]
	// Wood and gold, then the camp (10 food, 10 wood, 5 gold) is knocked down.
	[InlineData(26, "click DirectWood\nclick DirectWood#1\nclick DirectGold\nwait 12\nclick CampVillian\nwait 15\n")]
	// The night half first: the flowers, and three trees (1 food each).
	[InlineData(27, "click DirectFlowerMana\nclick DirectFlowerMana#1\nclick BlockWood\nclick BlockWood#1\nclick BlockWood#2\nwait 22\n")]
	// Four minings of the big gold; the first goblin out is chased home.
	[InlineData(28, "click BlockBigGold\nwait 10\nclick BlockBigGold\nwait 8\nclick GoblinButton#1\nclick BlockBigGold\nwait 8\nclick BlockBigGold\nwait 12\n")]
	// The tower by the house (4 food, 5 wood, 5 stone, 4 gold) hits the witch; the house's gold.
	[InlineData(29, "click DirectWood\nclick DirectStone\nwait 8\nclick Tower\nwait 20\nclick DirectAutoGold\nwait 15\nclick DirectAutoGold\nwait 10\n")]
	// The camp's upgrade and the foundry, then the foundry's gold.
	[InlineData(30, "click DirectWood\nclick DirectStone\nclick DirectSmallFood\nclick DirectGold\nwait 10\nclick Worker1\nclick Gold\nwait 24\nclick DirectAutoGold\nwait 10\n")]
	// The seller's stone (4 gold for 6) pays the quarry's 1.
	[InlineData(31, "click DirectGold\nclick DirectWood\nclick DirectSmallFood\nwait 10\nclick SellerButtonStone\nwait 16\nclick Stone\nwait 14\n")]
	// The road (2 food, 2 stone) repaired frees the walled-in worker.
	[InlineData(32, "click DirectStone\nclick DirectSmallFood\nwait 8\nclick BlockRoad\nwait 14\n")]
	// The flower, then the portals opened (key O) open the closed one in the wall.
	[InlineData(33, "click DirectFlowerMana\nwait 3\nkey O\nwait 1\nclick DirectGold\nclick DirectGold#1\nwait 14\n")]
	// The seller's gold (5 wood for 10) and the big stone (20 food, 5 wood, 20 gold).
	[InlineData(34, "click DirectWood\nclick DirectWood#1\nclick DirectBigFood\nwait 10\nclick SellerButtonGold\nwait 14\nclick BlockBigStone\nwait 16\n")]
	public void TheLevelIsWonAndOpensTheNextOne(int level, string commands)
	{
		string data = HostRun.AtLevel(level);
		string next = "LevelDot" + (level + 1);
		string output = Run(level, commands + "wait 2\nscreen\nclick Continue\nwait 5\nclick " + next + "\n", data);
		Assert.Contains("StatisticTime", HostRun.Screens(output).Last());
		Assert.Contains("\"openedLevel\": " + (level + 1) + ",", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap " + next)));
	}

	[Fact]
	public void TheFedTrollOfLevel23WalksOffAndFreesTheGate()
	{
		string output = Run(23, "click DirectGold\nwait 0.3\nscreen\nclick DirectSmallFood\nwait 4\nclick TrollButton\nwait 20\nclick DirectGold\nwait 10\nscreen\n");
		string[] screens = HostRun.Screens(output);
		string fed = output.Substring(output.IndexOf("tap TrollButton"));
		Assert.Contains("PathNameText \"The path is blocked\"", screens[0]);
		Assert.Contains("sound clickTroll plays", fed);
		Assert.Contains("sound trollStep", fed);
		Assert.Contains("\n  TrollButton [disabled]\n", screens[1]); // he trades once
		Assert.DoesNotContain("PathNameText", screens[1]);
		Assert.Contains("GoldValueText \"5\"", screens[1]);
	}

	[Fact]
	public void TheFairyOfLevel24ShowsHerSparkleAndUncoversTheGround()
	{
		string output = Run(24, "click DirectStone\nclick DirectWood\nwait 6\nclick FairyButton\nwait 8\nscreen\nwait 3\n");
		int trade = output.IndexOf("tap FairyButton");
		Assert.Contains("tap DirectStone refused: collider disabled", output.Substring(0, trade));
		Assert.Contains("EffectFairy24", HostRun.Screens(output)[0]);
		Assert.Contains("[render] GroundCover hidden", output.Substring(trade));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheNotificationsOfLevels25And29TellOfWizardsAndTowers()
	{
		foreach ((int level, string text) in new[] { (25, "Wizards cure poisoned and frozen buildings."), (29, "Towers hit the goblins and witches in their range.") })
		{
			string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToLevel(level) + "click DialogSkip\nwait 3\nscreen\nclick NotificationOK\nwait 1\nscreen\n",
				HostRun.AtLevel(level)));
			Assert.Contains("NotificationText \"" + text + "\"", screens[0]);
			Assert.DoesNotContain("\"Click to start\"", screens[0]);
			Assert.DoesNotContain("NotificationText", screens[1]);
			Assert.Contains("\"Click to start\"", screens[1]);
		}
	}

	[Fact]
	public void OnLevel28AGoblinMinesTheBigGoldAndCarriesItOff()
	{
		// The first goblin comes out, mines the big gold untouched by the workers and takes it: the
		// mine is a mining smaller and the theft is counted as a trophy.
		string output = Run(28, "wait 24\nscreen\n");
		string screen = HostRun.Screens(output)[0];
		Assert.Contains("sound takeitem plays", output);
		Assert.Contains("BlockBigGold3Text", screen);
		Assert.Contains("Text1Text \"Lose a worker to a goblin\"", screen);
		Assert.Contains("GoldValueText \"0\"", screen);
	}

	[Fact]
	public void OnLevel28TheGoblinLeavesTheMudAtAGoblinsSpeed()
	{
		// Out at 14.5 s, the first goblin is slowed in the mud on its way, then walks on at its own
		// 100 (not a worker's 180): it has not yet taken its mining of the big gold at 22.5 s.
		string[] screens = HostRun.Screens(Run(28, "wait 22.5\nscreen\nwait 2\nscreen\n"));
		Assert.Contains("\n  BlockBigGoldText\n", screens[0]);
		Assert.Contains("\n  BlockBigGold3Text\n", screens[1]);
	}
}
