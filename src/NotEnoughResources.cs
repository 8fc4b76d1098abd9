/*
 * Pop-up that shows the messages NOT_ENOUGH and PATH_BLOCKED, with per-item shortfalls, beside a
 * clicked UI object. It comes from the "PoolObject" pool. OnSpawned attaches its holder under the
 * UserInterface, shows only the background buttons, writes the fixed messages, and starts a 1.5
 * second timer for HideNow. The caller then picks an InitInfo overload matching the number of
 * missing items. Each overload places the pop-up with SetPosObj, reveals the matching item icons,
 * writes each shortfall, and starts a rise animation. HideNow stops that animation, despawns the
 * holder, and clears InfoHolder's reference, so an InitInfo call must come before the timer ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class NotEnoughResources : MonoBehaviour
{
	public List<UIButton> bgAll;
	public List<SpriteText> textAll;

	/// <summary>
	/// The rise animation started by the latest InitInfo call; HideNow stops it.
	/// </summary>
	protected AnimatePosition objectMove;
	protected float timeToMove = 0.5f;

	public void Awake()
	{

	}

	private void OnSpawned()
	{
		// Attaches the grandparent to the UserInterface, then keeps the parent's x and y but puts
		// it at z 10.
		transform.parent.parent.transform.parent = UserInterface.Instance.transform;
		transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, 10f);

		foreach(UIButton btn in bgAll)
		{
			// Hides every button whose name lacks "BG", leaving only backgrounds; InitInfo reveals
			// item icons later.
			btn.Hide(!btn.name.Contains("BG"));
		}

		foreach(SpriteText txt in textAll)
		{
			txt.Hide(false);
		}

		// Texts matching neither name keep their old content until InitInfo fills the ValueNeeded
		// ones.
		foreach(SpriteText txt in textAll)
		{
			if(txt.name.Contains("ObjectNameText"))
			{
				txt.Text = TextManager.GetText("NOT_ENOUGH");
			}
			else if(txt.name.Contains("PathNameText"))
			{
				txt.Text = TextManager.GetText("PATH_BLOCKED");
			}
		}

		StartCoroutine(WaitToDeSpawn());
	}

	private IEnumerator WaitToDeSpawn()
	{
		// WaitForSeconds uses scaled time, so this 1.5 second wait does not end while
		// Time.timeScale is 0.
		yield return new WaitForSeconds(1.5f);
		HideNow();
	}

	public void InitInfo(Vector3 pos, UIButton objBtn)
	{
		SetPosObj(pos, objBtn);

		// Animates this object toward (0, 15, 0) once, with an elastic ease, over timeToMove (0.5
		// s).
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.PlayOnce, new Vector3(0, 15f, 0), 
		                                EZAnimation.elasticOut, timeToMove, 0, null, null);
	}

	public void InitInfo1(Vector3 pos, string itemNeeded, int valueLeft, int valueNeeded, UIButton objBtn)
	{
		SetPosObj(pos, objBtn);

		foreach(UIButton btn in bgAll)
		{
			// Only the argument is lowercased, so "Wood" matches a button named "icon_wood" but
			// not "Icon_Wood".
			if(btn.name.Contains(itemNeeded.ToLower()))
				btn.Hide(false);
		}

		foreach(SpriteText txt in textAll)
		{
			if(txt.name.Contains("ValueNeeded1Text"))
			{
				// Shortfall is needed minus left: 120 needed with 80 left shows "40". The
				// invariant culture keeps the number free of locale formatting.
				txt.Text = (valueNeeded - valueLeft).ToString(CultureInfo.InvariantCulture);
			}
		}

		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.PlayOnce, new Vector3(0, 15f, 0), 
		                                EZAnimation.elasticOut, timeToMove, 0, null, null);
	}

	public void InitInfo2(Vector3 pos, string itemNeeded, int valueLeft, int valueNeeded, 
	                      string itemNeeded2, int valueLeft2, int valueNeeded2, UIButton objBtn)
	{
		SetPosObj(pos, objBtn);

		foreach(UIButton btn in bgAll)
		{
			// The else-if reveals each button at most once, even when its name contains several
			// item names. A button matching none stays hidden from OnSpawned.
			if(btn.name.Contains(itemNeeded.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded2.ToLower()))
				btn.Hide(false);
		}

		foreach(SpriteText txt in textAll)
		{
			// The text named ValueNeededN shows the shortfall of the Nth item; texts with other
			// names are untouched.
			if(txt.name.Contains("ValueNeeded1Text"))
			{
				txt.Text = (valueNeeded - valueLeft).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded2Text"))
			{
				txt.Text = (valueNeeded2 - valueLeft2).ToString(CultureInfo.InvariantCulture);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.PlayOnce, new Vector3(0, 15f, 0), 
		                                EZAnimation.elasticOut, timeToMove, 0, null, null);
	}

	public void InitInfo3(Vector3 pos, string itemNeeded, int valueLeft, int valueNeeded, 
	                      string itemNeeded2, int valueLeft2, int valueNeeded2, string itemNeeded3, int valueLeft3, int valueNeeded3, 
	                      UIButton objBtn)
	{
		SetPosObj(pos, objBtn);
		
		foreach(UIButton btn in bgAll)
		{
			// Same matching as InitInfo2, extended to three items, with the earliest item checked
			// first.
			if(btn.name.Contains(itemNeeded.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded2.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded3.ToLower()))
				btn.Hide(false);
		}
		
		foreach(SpriteText txt in textAll)
		{
			if(txt.name.Contains("ValueNeeded1Text"))
			{
				txt.Text = (valueNeeded - valueLeft).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded2Text"))
			{
				txt.Text = (valueNeeded2 - valueLeft2).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded3Text"))
			{
				txt.Text = (valueNeeded3 - valueLeft3).ToString(CultureInfo.InvariantCulture);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.PlayOnce, new Vector3(0, 15f, 0), 
		                                EZAnimation.elasticOut, timeToMove, 0, null, null);
	}

	public void InitInfo4(Vector3 pos, string itemNeeded, int valueLeft, int valueNeeded, 
	                      string itemNeeded2, int valueLeft2, int valueNeeded2, string itemNeeded3, int valueLeft3, int valueNeeded3, 
	                      string itemNeeded4, int valueLeft4, int valueNeeded4, UIButton objBtn)
	{
		SetPosObj(pos, objBtn);
		
		foreach(UIButton btn in bgAll)
		{
			// Four-item form of the same checks; the last-argument button objBtn only affects
			// placement.
			if(btn.name.Contains(itemNeeded.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded2.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded3.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded4.ToLower()))
				btn.Hide(false);
		}
		
		foreach(SpriteText txt in textAll)
		{
			if(txt.name.Contains("ValueNeeded1Text"))
			{
				txt.Text = (valueNeeded - valueLeft).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded2Text"))
			{
				txt.Text = (valueNeeded2 - valueLeft2).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded3Text"))
			{
				txt.Text = (valueNeeded3 - valueLeft3).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded4Text"))
			{
				txt.Text = (valueNeeded4 - valueLeft4).ToString(CultureInfo.InvariantCulture);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.PlayOnce, new Vector3(0, 15f, 0), 
		                                EZAnimation.elasticOut, timeToMove, 0, null, null);
	}

	public void InitInfo5(Vector3 pos, string itemNeeded, int valueLeft, int valueNeeded, 
	                      string itemNeeded2, int valueLeft2, int valueNeeded2, string itemNeeded3, int valueLeft3, int valueNeeded3, 
	                      string itemNeeded4, int valueLeft4, int valueNeeded4, string itemNeeded5, int valueLeft5, int valueNeeded5, 
	                      UIButton objBtn)
	{
		SetPosObj(pos, objBtn);
		
		foreach(UIButton btn in bgAll)
		{
			// Five-item form; shortfalls 1 to 5 go to the texts named ValueNeeded1Text to
			// ValueNeeded5Text.
			if(btn.name.Contains(itemNeeded.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded2.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded3.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded4.ToLower()))
				btn.Hide(false);
			else if(btn.name.Contains(itemNeeded5.ToLower()))
				btn.Hide(false);
		}
		
		foreach(SpriteText txt in textAll)
		{
			if(txt.name.Contains("ValueNeeded1Text"))
			{
				txt.Text = (valueNeeded - valueLeft).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded2Text"))
			{
				txt.Text = (valueNeeded2 - valueLeft2).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded3Text"))
			{
				txt.Text = (valueNeeded3 - valueLeft3).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded4Text"))
			{
				txt.Text = (valueNeeded4 - valueLeft4).ToString(CultureInfo.InvariantCulture);
			}
			else if(txt.name.Contains("ValueNeeded5Text"))
			{
				txt.Text = (valueNeeded5 - valueLeft5).ToString(CultureInfo.InvariantCulture);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.PlayOnce, new Vector3(0, 15f, 0), 
		                                EZAnimation.elasticOut, timeToMove, 0, null, null);
	}

	private void SetPosObj(Vector3 pos, UIButton obj)
	{
		// Goes above the object if 80 past its top stays under y 140. Example: pos.y 20 and height
		// 60 give 130, so it sits above at y 130, or at 100 for a Building tag. With pos.y 40 the
		// sum is 150, so it goes below at 40 - 30 - 10 = 0.
		if(pos.y + obj.height / 2 + 80f < 140f)
		{
			transform.parent.localPosition = obj.gameObject.tag.Contains("Building") ? new Vector3(pos.x - obj.width / 2 - 45f, pos.y + obj.height / 2 + 50f, 10f) : new Vector3(pos.x - 75f, pos.y + obj.height / 2 + 80f, 10f);
		}
		else
		{
			transform.parent.localPosition = new Vector3(pos.x - 75f, pos.y - obj.height/ 2 - 10f, 10f);
		}

		// Near the right side it shifts 100 left, so x 400 becomes 300.
		if(transform.parent.localPosition.x > 350f)
		{
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x - 100f
			                                             , transform.parent.localPosition.y, transform.parent.localPosition.z);
		}

		// Objects named with "Tower" lift the pop-up 80 more. This is applied after both earlier
		// adjustments.
		if(obj.name.Contains("Tower"))
		{
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x
			                                             , transform.parent.localPosition.y + 80, transform.parent.localPosition.z);
		}
	}

	public void HideNow()
	{
		objectMove.Stop();
		
		// Despawns the parent holder, not this object, which is the transform placed in the pool.
		PathologicalGames.PoolManager.Pools["PoolObject"].Despawn(transform.parent);

		InfoHolder.Instance.needResources = null;
	}
}
