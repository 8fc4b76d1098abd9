/*
 * Tests profile handling from startup. The player name is entered with `type` commands; players
 * are then listed, created, chosen and deleted through the change-player pop-up. The script output
 * is cut into screens to check what is shown. After each run, the JSON left in profiles.dat and
 * save files is read with Newtonsoft.Json to check what was written.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The profile jobs run from the start: the first profile, then changing, creating and deleting
/// players, with the profile and save files they leave behind.
/// </summary>
public class ProfileJobTests
{
	/// <summary>
	/// Waits through the start and skips the intro; the tests type a name right after it.
	/// </summary>
	const string ToMenu = "wait 10\nclick SkipAll\nwait 5\n";

	// The output of each `screen` command, in order.
	static string[] Screens(string output)
	{
		// Skip(1) drops the text before the first screen, so element 0 is the first screen.
		return output.Split("[host] scene ").Skip(1).ToArray();
	}

	static JObject Read(string data, string file)
	{
		// JObject.Parse throws on text that is not JSON, and reading a missing file throws, so
		// either case fails the test that calls this.
		return JObject.Parse(File.ReadAllText(Path.Combine(data, file)));
	}

	[Fact]
	public void TheFirstProfileNeedsANameAndGetsAFreshSaveGame()
	{
		string data = HostRun.NewDataFolder();
		// Types an empty name and taps OK, which is refused, then types Alice. Only two screens
		// are expected.
		string output = HostRun.Run(ToMenu + "screen\ntype\nwait 0.1\nclick OK_Button_NewUser\ntype Alice\nwait 0.5\nscreen\n", data);
		string[] screens = Screens(output);
		Assert.True(screens.Length == 2 && screens[0].Contains("OK_Button_NewUser"), output);
		// Checks that the host logged the OK tap as refused because the button was disabled while
		// the name was empty.
		Assert.Contains("[ezgui] tap OK_Button_NewUser refused: control disabled", output);
		Assert.True(screens[1].Contains("UserNameText \"Alice\"") && !screens[1].Contains("NewUser"), output);

		JObject profiles = Read(data, "profiles.dat");
		Assert.Equal(new[] { "Alice" }, profiles["playerName"].ToObject<string[]>());
		Assert.Equal(0, (int)profiles["numLastId"]);
		JObject save = Read(data, "save0.dat");
		Assert.Equal(0, (int)save["levelNow"]);
		// A fresh save has 33 achievement entries even though no level has been played.
		Assert.Equal(33, ((JObject)save["achievement"]).Count);
	}

	[Fact]
	public void PlayersAreListedCreatedOnceChosenAndDeletedWithTheirSaves()
	{
		string data = HostRun.NewDataFolder();
		// Creates Alice, tries to create Alice again (the name-existed notice), then creates Bob,
		// switches to Alice and deletes her.
		string output = HostRun.Run(ToMenu + "type Alice\nwait 0.5\n"
			+ "click ChangePlayer_Button\nwait 0.5\nclick New_Button_ChangePlayer\nwait 0.5\n"
			+ "type Alice\nwait 0.5\nscreen\nclick OK_Button_NameExisted\nwait 0.5\ntype Bob\nwait 0.5\nscreen\n"
			+ "click ChangePlayer_Button\nwait 0.5\nclick Alice\nscreen\n"
			+ "click Delete_Button_ChangePlayer\nwait 0.5\nclick Yes_Button_DeletePlayer\nwait 0.5\nscreen\n", data);
		string[] screens = Screens(output);
		Assert.True(screens.Length == 4, output);
		Assert.True(screens[0].Contains("OK_Button_NameExisted"), output);
		// Bob is now the current player, and no ChangePlayer0 entry shows.
		Assert.True(screens[1].Contains("UserNameText \"Bob\"") && !screens[1].Contains("ChangePlayer0"), output);
		Assert.True(screens[2].Contains("PlayerItemText \"Bob\"") && screens[2].Contains("UserNameText \"Alice\""), output);
		// Deleting Alice switches back to Bob, and her name disappears from the screen.
		Assert.True(screens[3].Contains("UserNameText \"Bob\"") && !screens[3].Contains("Alice"), output);

		JObject profiles = Read(data, "profiles.dat");
		Assert.Equal(new[] { "Bob" }, profiles["playerName"].ToObject<string[]>());
		Assert.Equal(0, (int)profiles["numLastId"]);
		// Only save0.dat is left after Alice's deletion; save1.dat must not exist.
		Assert.True(File.Exists(Path.Combine(data, "save0.dat")) && !File.Exists(Path.Combine(data, "save1.dat")));
	}

	[Fact]
	public void EscapeClosesThePlayerListAfterNoOrCancel()
	{
		// Escape is pressed after answering No to delete, and again after cancelling a new user.
		// Both times the player list must be closed.
		string[] screens = Screens(HostRun.Run(ToMenu + "type Alice\nwait 0.5\nclick ChangePlayer_Button\nwait 0.5\n"
			+ "click Delete_Button_ChangePlayer\nwait 0.5\nclick No_Button_DeletePlayer\nwait 0.5\nkey Escape\nwait 0.5\nscreen\n"
			+ "click ChangePlayer_Button\nwait 0.5\nclick New_Button_ChangePlayer\nwait 0.5\nclick Cancel_Button_CreateNewUser\nwait 0.5\n"
			+ "key Escape\nwait 0.5\nscreen\n"));
		Assert.DoesNotContain("Close_Button_ChangePlayer", screens[0]);
		Assert.DoesNotContain("Close_Button_ChangePlayer", screens[1]);
	}
}
