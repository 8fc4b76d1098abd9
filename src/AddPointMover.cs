using UnityEngine;

/// <summary>
/// The editor's pointer mark, on the leveling camera. While an editing mode is on (isActive) the
/// mark follows the pointer over the ground, showing the spot a click picks; in play it is hidden.
/// </summary>
public class AddPointMover : MonoBehaviour {
	public Transform pointMark;
	
	[HideInInspector]
	public bool isActive = false;
	
	void LateUpdate() {
		if (pointMark == null)
			return;
		
		pointMark.gameObject.SetActive(isActive);
		if (isActive)
			pointMark.position = DraggingMover.PointerAt(pointMark.position.y);
	}
}
