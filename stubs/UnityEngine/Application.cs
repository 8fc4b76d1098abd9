// Stand-in for Unity's UnityEngine.Application and UnityEngine.Debug: level loading through the
// scene builders the host registers with Engine.RegisterScene, player paths and settings, quit, and
// the log (Engine.Output plus the callback registered with Application.RegisterLogCallback).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;

		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// This is always false here, and platform is always WindowsPlayer, even where Unity would
		/// report the editor or another platform.
		/// </summary>
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string persistentDataPath => Folder(Engine.PersistentDataPath ?? Path.Combine(Environment.CurrentDirectory, "PlayerData"));
		public static string dataPath => Engine.DataPath ?? Path.Combine(Environment.CurrentDirectory, "Data");

		static string Folder(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}

		public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;

		// The switch happens at the end of the frame.
		public static void LoadLevel(string name)
		{
			if (Known(name)) Engine.pendingScene = name;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			var op = new AsyncOperation();
			if (Known(levelName)) Engine.pendingAdditive.Add((levelName, op));
			return op;
		}

		static bool Known(string name)
		{
			if (Engine.HasScene(name)) return true;
			Engine.Output?.Invoke("[unity] LoadLevel(\"" + name + "\"): the host builds no scene of that name");
			return false;
		}

		/// <summary>
		/// Only sets HasQuit and calls OnApplicationQuit on live behaviours. The process keeps
		/// running, unlike Unity's player, which closes.
		/// </summary>
		public static void Quit()
		{
			Engine.Output?.Invoke("[unity] quit");
			Engine.HasQuit = true;
			foreach (MonoBehaviour m in Engine.behaviours.ToArray())
				if (m.live) Engine.Call(m, "OnApplicationQuit");
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Write(message, "", "", LogType.Log);
		public static void LogWarning(object message) => Write(message, "Warning: ", "", LogType.Warning);
		public static void LogError(object message) => Write(message, "Error: ", "", LogType.Error);

		internal static void LogException(Exception e)
		{
			string where = e.StackTrace?.Split('\n')[0].Trim();
			Write(e.GetType().Name + ": " + e.Message + (where == null ? "" : " (" + where + ")"), "Exception: ", e.StackTrace ?? "", LogType.Exception);
		}

		static void Write(object message, string prefix, string stackTrace, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Engine.Output?.Invoke(prefix + text);
			Application.logCallback?.Invoke(text, stackTrace, type);
		}
	}
}
