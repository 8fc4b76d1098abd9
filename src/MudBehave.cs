using UnityEngine;

public class MudBehave : MonoBehaviour {
	// Use this for initialization
	private void Start ()
	{
	}
	
	private void OnTriggerEnter(Collider collideObject)
	{
		// Path point colliders pass through, as on exit.
		if (collideObject.name.Contains("PathPoint"))
			return;
		// Fairies and wizards are not slowed by mud.
		if (!collideObject.name.Contains("Fairy") &&
		    !collideObject.name.Contains("Wizard")
		    )
		{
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
			// The walker's own default speed, not the current one, is restored: an enemy's is
			// enemyDefaultSpeed, as CharacterBehavior sets it when it starts a walk.
			CharacterBehavior walker = collideObject.transform.GetComponent<CharacterBehavior>();
			collideObject.transform.GetComponent<AIPathMod>().speed = collideObject.tag.Contains("Enemy") ? walker.enemyDefaultSpeed : walker.defaultSpeed;
		}
	}
}
