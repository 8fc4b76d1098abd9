using UnityEngine;

public static class ProfilePopUps
{
	public static void Register()
	{
	}

	public static void Wire(MainMenu menu)
	{
	}
}
