using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// The player profiles, persisted through Easy Save: the names in the order they were created and
/// numLastId, the index of the current profile (-1 for none). SaveStructure keeps one save game
/// per index.
/// </summary>
public class ProfileStructure
{
	public static List<string> playerName = new List<string>();
	public static int numLastId = -1;
	
	protected static string path = string.Empty;
	protected static string fileName = @"profiles.dat";
	
	public static void Save ()
	{
		path = GlobalSettings.Instance.FILE_LOCATION + "/" + fileName;
		ES2.Save (playerName, path + @"?tag=playerName" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
		ES2.Save (numLastId, path + @"?tag=numLastId" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
	}
	
	/// <summary>
	/// Replaces the in-memory profiles with those on disk; with no file there are none. A file that
	/// cannot be read is deleted and the player is told (ShowCorrupted).
	/// </summary>
	public static void Load ()
	{
		path = GlobalSettings.Instance.FILE_LOCATION + "/" + fileName;
		playerName.Clear();
		numLastId = -1;
		
		try {
			if(ES2.Exists(path + @"?tag=playerName" + GlobalSettings.Instance.TAG_TO_ENCRYPT)) {
				playerName.AddRange(ES2.Load<List<string>>(path + @"?tag=playerName" + GlobalSettings.Instance.TAG_TO_ENCRYPT));
				numLastId = ES2.Load<int>(path + @"?tag=numLastId" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
			}
		} catch(Exception err) {
			Debug.LogWarning(err.ToString());
			ES2.Delete (path);
			playerName.Clear();
			numLastId = -1;
			ShowCorrupted();
		}
	}
	
	/// <summary>
	/// Marks the file as corrupted and shows the corrupted notice from the scene's "PoolObject"
	/// pool, where the notice's dismissal returns it.
	/// </summary>
	public static void ShowCorrupted ()
	{
		GlobalDefines.Instance.FileCorrupted = true;
		if(PoolManager.Pools.ContainsKey("PoolObject")) {
			Transform notice = Resources.Load("System/Corrupted", typeof(Transform)) as Transform;
			PoolManager.Pools["PoolObject"].Spawn(notice, new Vector3(0f, 0f, -55f), Quaternion.identity);
		}
	}
}
