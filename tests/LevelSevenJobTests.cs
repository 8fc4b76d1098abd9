using System.IO;
using Xunit;

/// <summary>
/// Level 7, entered from the world map by a player whose game has levels 1 to 7 open: the troll
/// whose stamping, once fed, brings up the buried wood and stone, and the stone seller.
/// </summary>
public class LevelSevenJobTests
{
	// The dialog skipped, the notification's OK, the start click.
	const string ToPlay = "click DialogSkip\nwait 3\nclick NotificationOK\nwait 2\nmouse\nwait 2\n";

	static string Run(string commands, string data = null)
	{
		return HostRun.Run(HostRun.ToLevel(7) + commands, data ?? HostRun.AtLevel(7));
	}

	[Fact]
	public void TheFedTrollStampsAndTheQuakeBringsUpTheBuriedWood()
	{
		string output = Run("click DialogSkip\nwait 3\nscreen\nclick NotificationOK\nwait 2\nmouse\nwait 2\n"
			+ "click BlockWood\nclick TrollButton\nwait 15\nclick BlockWood\nwait 12\nscreen\nover TrollButton\nwait 1\nscreen\n");
		string[] screens = HostRun.Screens(output);
		int quake = output.IndexOf("[audio] sound earthquake plays");
		Assert.Contains("NotificationText \"A troll guards the way. Bring him what he asks for and he will help you.\"", screens[0]);
		Assert.True(quake > output.IndexOf("tap TrollButton"), output);
		Assert.True(output.IndexOf("tap BlockWood refused: collider disabled") < quake, output);
		Assert.Contains("[ezgui] tap BlockWood\n", output.Substring(quake));
		Assert.Contains("FoodValueText \"3\"", screens[1]); // 14, less 10 for the troll and 1 for the tree
		Assert.Contains("WoodValueText \"2\"", screens[1]);
		Assert.Contains("ObjectNameText \"The troll is happy now\"", screens[2]);
	}

	[Fact]
	public void TheSellerTradesGoldForStoneAndWinningOpensLevelEight()
	{
		string data = HostRun.AtLevel(7);
		string output = Run(ToPlay + "click SellerButtonStone\nwait 10\nscreen\nclick TrollButton\nwait 15\nclick BlockWood\nclick BlockStone\nwait 15\nscreen\n"
			+ "click Continue\nwait 5\nclick LevelDot8\n", data);
		string[] screens = HostRun.Screens(output);
		Assert.Contains("GoldValueText \"0\"", screens[0]);
		Assert.Contains("StoneValueText \"6\"", screens[0]);
		Assert.Contains("StoneValueText \"8\"", screens[1]);
		Assert.Contains("StatisticTime", screens[1]);
		Assert.Contains("\"openedLevel\": 8,", File.ReadAllText(Path.Combine(data, "save0.dat")));
		Assert.Contains("chooseLevel", output.Substring(output.IndexOf("tap LevelDot8")));
	}
}
