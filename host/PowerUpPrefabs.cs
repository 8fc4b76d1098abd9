using UnityEngine;

/// <summary>
/// The power-up icons that PowerUpBehave puts on its bar for a level's PowerUp.txt row
/// ("PowerUpIcon/PowerUp" + the row's name): a bar that fills while the icon charges, and the
/// button "FilledBarPowerUp" + name that a click on the charged icon reaches; `screen` prints an
/// icon's place on the bar, which PowerUpBehave sets. And the sparkle that double production spawns.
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
				bar.gameObject.AddComponent<Placed>();
				Build.Button("FilledBar" + icon, bar.gameObject);
				return bar.gameObject;
			});
		}
		// The sparkle that double production puts over each producing building (UserInterface's
		// spawnEffectMultiplier, from the pool); LevelEditor finds them by the tag to fade them out.
		Build.Prefab("Level/EffectMultiplier", () =>
		{
			PackedSprite effect = Build.Add<PackedSprite>("EffectMultiplier", null, "Multiplier");
			effect.gameObject.AddComponent<MeshRenderer>();
			return effect.gameObject;
		});
	}
}
