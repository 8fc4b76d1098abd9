using UnityEngine;

/// <summary>
/// Sits on an item a building produces and points back at that building, so picking the item up
/// can restart its production and the path check can use the building's path. Items placed in
/// the editor have no building. BuildingDummy sets it on every spawn of a pooled item.
/// </summary>
public class SpawnItemBehavior : MonoBehaviour {
	public BuildingDummy refBuilding;
}
