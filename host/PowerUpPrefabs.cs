using UnityEngine;

/// <summary>
/// The power-up icons that PowerUpBehave puts on its bar for a level's PowerUp.txt row
/// ("PowerUpIcon/PowerUp" + the row's name): a bar that fills while the icon charges, and the
/// button "FilledBarPowerUp" + name that a click on the charged icon reaches.
/// </summary>
public static class PowerUpPrefabs
{
	static readonly string[] Names = { "Axe", "Duplicator", "Freeze", "GoldenShoes", "Gold", "Hourglass", "Magnet", "Multiplier", "Teleport", "TimeController" };

	public static void Register()
	{
		foreach (string name in Names)
		{
			string icon = "PowerUp" + name;
			Build.Prefab("PowerUpIcon/" + icon, () =>
			{
				UIProgressBar bar = Build.Control<UIProgressBar>(icon, null);
				Build.Button("FilledBar" + icon, bar.gameObject);
				return bar.gameObject;
			});
		}
	}
}
