using System;
using System.IO;

/// <summary>
/// The start: plays Unity's part. It registers the scenes and prefabs (Scenes.cs), loads the first
/// scene and runs frames, reading one command a line from the file given as argument or from
/// standard input (README.md lists them).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		Player.Start();
		string line;
		while (!UnityEngine.Engine.HasQuit && (line = input.ReadLine()) != null)
		{
			if (!Player.Execute(line))
				break;
		}
		return 0;
	}
}
