using UnityEngine;

/// <summary>
/// The prefabs of the notices of a level: an item's information, not enough resources, the level's notification.
/// </summary>
public static class NoticePrefabs
{
	public static void Register()
	{
	}
}
