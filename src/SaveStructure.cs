using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current profile's save game, persisted through Easy Save in one file per profile index
/// (ProfileStructure.numLastId). The static fields hold the live values.
/// </summary>
public class SaveStructure
{
	public static int gameLevel = 0;
	public static int levelNow = 0;
	public static int openedLevel = 1;
	public static LevelStatus[] levelStatuses = new LevelStatus[45];
	public static bool skipTutorial = false;
	/// <summary>
	/// Achievement name to 1 once unlocked, 0 before; achievementCount holds the running counts.
	/// </summary>
	public static Dictionary<string, int> achievement = new Dictionary<string, int>();
	public static Dictionary<string, int> achievementCount = new Dictionary<string, int>();
	
	protected static string fileName = @"save";
	protected static string extensionFile = @".dat";
	
	protected static string PathOf (int profile) {
		return GlobalSettings.Instance.FILE_LOCATION + "/" + fileName + profile + extensionFile;
	}
	
	protected static string Tag (string name) {
		return @"?tag=" + name + GlobalSettings.Instance.TAG_TO_ENCRYPT;
	}
	
	/// <summary>
	/// Writes under the current profile; with no current profile there is nothing to write to.
	/// </summary>
	public static void Save () {
		if(ProfileStructure.numLastId < 0)
			return;
		
		string path = PathOf(ProfileStructure.numLastId);
		ES2.Save (gameLevel, path + Tag("gameLevel"));
		ES2.Save (levelNow, path + Tag("levelNow"));
		ES2.Save (openedLevel, path + Tag("openedLevel"));
		ES2.Save (levelStatuses, path + Tag("levelStatuses"));
		ES2.Save (skipTutorial, path + Tag("skipTutorial"));
		ES2.Save (achievement, path + Tag("achievement"));
		ES2.Save (achievementCount, path + Tag("achievementCount"));
	}
	
	/// <summary>
	/// Reads the current profile's save. Without one every field keeps its value, so callers set
	/// new-game values first. A save that cannot be read is deleted and the player is told.
	/// </summary>
	public static void Load () {
		if(ProfileStructure.numLastId < 0)
			return;
		
		string path = PathOf(ProfileStructure.numLastId);
		try {
			if(ES2.Exists(path + Tag("levelNow"))) {
				gameLevel = ES2.Load<int>(path + Tag("gameLevel"));
				levelNow = ES2.Load<int>(path + Tag("levelNow"));
				openedLevel = ES2.Load<int>(path + Tag("openedLevel"));
				LevelStatus[] statuses = ES2.Load<LevelStatus[]>(path + Tag("levelStatuses"));
				Array.Copy(statuses, levelStatuses, Math.Min(statuses.Length, levelStatuses.Length));
				skipTutorial = ES2.Load<bool>(path + Tag("skipTutorial"));
				Fill(achievement, ES2.Load<Dictionary<string, int>>(path + Tag("achievement")));
				Fill(achievementCount, ES2.Load<Dictionary<string, int>>(path + Tag("achievementCount")));
			}
		} catch(Exception err) {
			Debug.LogWarning(err.ToString());
			ES2.Delete (path);
			ProfileStructure.ShowCorrupted();
		}
	}
	
	/// <summary>
	/// Removes the save of the profile at index. The profiles after it move down one place in the
	/// list, so their saves move down with them. Call it before the name leaves
	/// ProfileStructure.playerName.
	/// </summary>
	public static void DeletePlayer (int index) {
		ES2.Delete (PathOf(index));
		for(int i = index + 1; i < ProfileStructure.playerName.Count; i++) {
			if(ES2.Exists(PathOf(i))) {
				ES2.SaveRaw(ES2.LoadRaw(PathOf(i)), PathOf(i - 1));
				ES2.Delete (PathOf(i));
			}
		}
	}
	
	protected static void Fill (Dictionary<string, int> target, Dictionary<string, int> source) {
		target.Clear();
		foreach(KeyValuePair<string, int> entry in source) {
			target.Add(entry.Key, entry.Value);
		}
	}
}
