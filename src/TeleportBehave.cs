using UnityEngine;

/// <summary>
/// Sends a character through a teleport it walks into while the teleport power-up is on.
/// isTriggerTeleport is set from the step in until TeleportSuccess, and countTeleport allows one
/// teleport per trip: the character's arrivals set it back to 0.
/// </summary>
public class TeleportBehave : MonoBehaviour {
	[HideInInspector]
	public int countTeleport = 0;
	[HideInInspector]
	public bool isTriggerTeleport = false;
	
	private void OnTriggerEnter(Collider collideObject)
	{
		if (collideObject.tag == "Teleport" && LevelEditor.Instance.isTeleportMode
			&& !isTriggerTeleport && countTeleport < 1)
		{
			isTriggerTeleport = true;
			GetComponent<CharacterBehavior>().Teleport(collideObject.gameObject);
		}
	}
	
	public void TeleportSuccess()
	{
		countTeleport += 1;
		isTriggerTeleport = false;
	}
}
