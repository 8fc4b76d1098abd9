using UnityEngine;

/// <summary>
/// The pop-up prefabs that the main menu and its pop-ups spawn from the "PoolObject" pool.
/// </summary>
public static class MenuPopUps
{
	public static void Register()
	{
		ProfilePopUps.Register();
		OptionPopUps.Register();
		PlayPopUps.Register();
	}

	/// <summary>Points the main menu's prefab fields at the registered pop-ups.</summary>
	public static void Wire(MainMenu menu)
	{
		ProfilePopUps.Wire(menu);
		OptionPopUps.Wire(menu);
		PlayPopUps.Wire(menu);
	}
}
