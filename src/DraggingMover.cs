using UnityEngine;

/// <summary>
/// Makes an editor item follow the pointer over the ground while isDragging is set; the item's
/// own click (LevelEditor.SetDragitem) picks it up and drops it. A trader (troll, fairy, seller)
/// carries the mover on its button, and the trader itself follows.
/// </summary>
public class DraggingMover : MonoBehaviour {
	[HideInInspector]
	public bool isDragging = false;
	
	void Update() {
		Transform item = transform.parent != null && transform.parent.GetComponent<CharacterBehavior>() != null ? transform.parent : transform;
		if (isDragging)
			item.position = PointerAt(item.position.y);
	}
	
	/// <summary>
	/// Where the ray from the main camera through the pointer meets the level plane at height y.
	/// </summary>
	public static Vector3 PointerAt(float y) {
		Camera cam = LevelEditor.Instance.mainCam;
		Vector3 near = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
		Vector3 far = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
		if (far.y == near.y)
			return new Vector3(near.x, y, near.z);
		return near + (far - near) * ((y - near.y) / (far.y - near.y));
	}
}
