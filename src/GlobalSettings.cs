using UnityEngine;

/// <summary>
/// Plain class singleton with where the save files live and the suffix added to every saved tag.
/// </summary>
public class GlobalSettings
{
	protected static GlobalSettings instance;
	
	/// <summary>
	/// Appended to every Easy Save tag; empty means no encryption.
	/// </summary>
	public string TAG_TO_ENCRYPT = "";
	
	public static GlobalSettings Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GlobalSettings();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// The persistent data folder, without a trailing slash: callers add "/" and the file name.
	/// </summary>
	public string FILE_LOCATION
	{
		get
		{
			return Application.persistentDataPath;
		}
	}
}
