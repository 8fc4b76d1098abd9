using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the start (host) as a player would, in its own process so each run begins fresh, with the
/// given commands on standard input and a data folder of its own; returns everything it printed.
/// </summary>
public static class HostRun
{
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
