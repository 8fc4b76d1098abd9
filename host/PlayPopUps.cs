using UnityEngine;

public static class PlayPopUps
{
	public static void Register()
	{
	}

	public static void Wire(MainMenu menu)
	{
	}
}
