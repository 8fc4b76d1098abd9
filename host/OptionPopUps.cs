using UnityEngine;

public static class OptionPopUps
{
	public static void Register()
	{
	}

	public static void Wire(MainMenu menu)
	{
	}
}
