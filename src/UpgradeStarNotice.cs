using UnityEngine;

/// <summary>
/// The row of stars over a building: one star per upgrade level the building can reach, the
/// levels it already has lit and the rest dimmed. Stars past the building's maximum are hidden.
/// </summary>
public class UpgradeStarNotice : MonoBehaviour {
	public PackedSprite[] stars;
	
	public void UpgradeStar(int level, int maxLevel)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].Hide(i >= maxLevel);
			stars[i].SetColor(i < level ? new Color(1f, 1f, 1f, 1f) : new Color(0.3f, 0.3f, 0.3f, 0.6f));
		}
	}
}
