using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the start (host) as a player would, in its own process so each run begins fresh, with the
/// given commands on standard input and a data folder of its own; returns everything it printed.
/// </summary>
public static class HostRun
{
	// From the start to the first level's play: a new player "Alice" in time mode reaches the world
	// map, picks level 1, skips its dialog, starts, and answers No to the tutorial.
	public const string ToWorldMap = "wait 10\nclick SkipAll\nwait 5\ntype Alice\nwait 1\nclick Play_Button_MainMenu\nwait 1\nclick ModeOK\nwait 3\n"
		+ "click SkipAll\nwait 5\n";
	public const string ToLevelOne = ToWorldMap + "click LevelDot1\nclick LevelDot1\nwait 5\n";
	public const string ToPlay = ToLevelOne + "click DialogSkip\nwait 3\nmouse\nwait 2\nclick TutoNo\nwait 1\n";

	// From the start of a player who has a saved game to level N's dialog (see AtLevel).
	public static string ToLevel(int level)
	{
		return "wait 10\nclick SkipAll\nwait 5\nclick Play_Button_MainMenu\nwait 4\nclick LevelDot" + level + "\nclick LevelDot" + level + "\nwait 5\n";
	}

	static readonly Lazy<string[]> newPlayer = new Lazy<string[]>(() =>
	{
		string dir = NewDataFolder();
		Run(ToWorldMap, dir);
		return new[] { File.ReadAllText(Path.Combine(dir, "profiles.dat")), File.ReadAllText(Path.Combine(dir, "save0.dat")) };
	});

	// A data folder with the player "Alice" whose game has levels 1 to N open.
	public static string AtLevel(int level)
	{
		string dir = NewDataFolder();
		File.WriteAllText(Path.Combine(dir, "profiles.dat"), newPlayer.Value[0]);
		File.WriteAllText(Path.Combine(dir, "save0.dat"), newPlayer.Value[1].Replace("\"openedLevel\": 1,", "\"openedLevel\": " + level + ","));
		return dir;
	}

	// What each `screen` command printed, in order.
	public static string[] Screens(string output)
	{
		return output.Split("[host] scene ").Skip(1).Select(s => s.Split("\n[").First()).ToArray();
	}

	public static string NewDataFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string commands, string dataFolder = null, params string[] environment)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		start.Environment["GAME_DATA_DIR"] = dataFolder ?? NewDataFolder();
		foreach (string pair in environment)
		{
			string[] kv = pair.Split('=', 2);
			start.Environment[kv[0]] = kv[1];
		}
		using Process host = Process.Start(start);
		var error = host.StandardError.ReadToEndAsync();
		host.StandardInput.Write(commands.Replace("\r", ""));
		host.StandardInput.Close();
		string output = host.StandardOutput.ReadToEnd();
		if (!host.WaitForExit(120000))
			host.Kill();
		return output + error.Result;
	}
}
