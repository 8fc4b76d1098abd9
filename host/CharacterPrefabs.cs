using UnityEngine;

/// <summary>
/// The prefabs of the characters beside the workers: wizards, goblins, witches and the trading NPCs (troll, fairies, sellers).
/// </summary>
public static class CharacterPrefabs
{
	public static void Register()
	{
	}
}
