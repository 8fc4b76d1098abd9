using UnityEngine;

/// <summary>
/// The prefabs of the buildings a level's stage holds (LevelEditor/Building/...), their upgraded, frozen and destroyed forms.
/// </summary>
public static class BuildingPrefabs
{
	public static void Register()
	{
	}
}
