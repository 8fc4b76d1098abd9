using UnityEngine;

/// <summary>
/// The prefabs of the resources a level's stage holds (LevelEditor/Resources/...), their other forms and effects.
/// </summary>
public static class ResourcePrefabs
{
	public static void Register()
	{
	}
}
