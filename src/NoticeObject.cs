/*
 * Floating notice of a resource change. Init shows the signed value, reveals one icon picked by
 * resource name, resets both to opaque white, and plays the child animation. One second later it
 * fades the icon and text over 0.3 s and despawns to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoticeObject : MonoBehaviour
{
	public UIButton[] noticeObject;
	public SpriteText textToDisplay;

	protected UIButton objectChosen;

	public void Init(string sign, int value, string resourceName)
	{
		textToDisplay.Hide(false);
		// Text is the sign followed directly by the value, such as "+" and 5 giving "+5".
		textToDisplay.Text = sign + value;

		// The checks are case-sensitive and the first match wins: 0 is Food, 1 Wood, 2 Gold, 3
		// Stone or Rock, 4 Mana. noticeObject therefore needs five entries. An unmatched name
		// shows only the text.
		if(resourceName.Contains("Food"))
		{
			noticeObject[0].Hide(false);
			objectChosen = noticeObject[0];
		}
		else if(resourceName.Contains("Wood"))
		{
			noticeObject[1].Hide(false);
			objectChosen = noticeObject[1];
		}
		else if(resourceName.Contains("Gold"))
		{
			noticeObject[2].Hide(false);
			objectChosen = noticeObject[2];
		}
		else if(resourceName.Contains("Stone") || resourceName.Contains("Rock"))
		{
			noticeObject[3].Hide(false);
			objectChosen = noticeObject[3];
		}
		else if(resourceName.Contains("Mana"))
		{
			noticeObject[4].Hide(false);
			objectChosen = noticeObject[4];
		}
		else
			objectChosen = null;

		// A reused notice was left at alpha 0 by its last fade, so both parts are made opaque
		// again.
		if(objectChosen != null)
			objectChosen.SetColor(new Color(1,1,1,1));

		textToDisplay.SetColor(new Color(1,1,1,1));

		GetComponentInChildren<Animation>().Play();

		StartCoroutine(BeginToFadeObject());
	}

	private IEnumerator BeginToFadeObject()
	{
		yield return new WaitForSeconds(1f);
		if(objectChosen != null)
		{
			FadeSpriteAlpha.Do(objectChosen, EZAnimation.ANIM_MODE.PlayOnce, new Color(1,1,1,0f), EZAnimation.linear, 
			                   0.3f, 0, null, null);
		}

		FadeTextAlpha.Do(textToDisplay, EZAnimation.ANIM_MODE.PlayOnce, new Color(1,1,1,0f), EZAnimation.linear, 0.3f, 0, 
		                 null, null);



		// The 0.3 s despawn delay matches the fade length, so the notice leaves after it has faded
		// out.
		PathologicalGames.PoolManager.Pools["PoolObject"].Despawn(transform, 0.3f);
	}
}
