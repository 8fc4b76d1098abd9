using UnityEngine;

public class MudBehave : MonoBehaviour {
	protected float normalSpeed;
	// Use this for initialization
	private void Start ()
	{
	}
	
	private void OnTriggerEnter(Collider collideObject)
	{
		// Fairies and wizards are not slowed by mud.
		if (!collideObject.name.Contains("Fairy") &&
		    !collideObject.name.Contains("Wizard")
		    )
		{
			// The default speed, not the current one, is stored for restoring on exit; a single
			// field is shared by all walkers in this mud.
			normalSpeed = collideObject.transform.GetComponent<CharacterBehavior>().defaultSpeed;
			collideObject.transform.GetComponent<AIPathMod>().speed = collideObject.transform.GetComponent<AIPathMod>().speed/2.0f;
			// Left and right steps alternate every 0.7 s, the right one 0.5 s behind.
			InvokeRepeating("PlayLeftFootAtMud",0,0.7f);
			InvokeRepeating("PlayRightFootAtMud",0.5f,0.7f);
		}
	}
	
	void PlayLeftFootAtMud()
	{
		AudioMaxi.PlaySFX("mud l");
	}
	void PlayRightFootAtMud()
	{
		AudioMaxi.PlaySFX("mud r");
	}
	
	void OnDestroy()
	{
		CancelInvoke("PlayLeftFootAtMud");
		CancelInvoke("PlayRightFootAtMud");
	}
	
	private void OnTriggerExit(Collider collideObject)
	{
		// Path point colliders pass through without resetting speed or sound.
		if (collideObject.name.Contains("PathPoint"))
			return;
		if (!collideObject.name.Contains("Fairy") &&
		    !collideObject.name.Contains("Wizard")
		    )
		{
			CancelInvoke("PlayLeftFootAtMud");
			CancelInvoke("PlayRightFootAtMud");
			collideObject.transform.GetComponent<AIPathMod>().speed = normalSpeed;
		}
	}
}
