/*
 * Shows a subtitle track line by line over the movie, using six text slots, one per speaker.
 * SetAndShowSubtitle loads the named track into TextSubtitle, shows entry 1 and starts
 * CheckingSubtitle. CheckingSubtitle waits for that entry's duration, advances indexSub and
 * restarts itself until the last entry it shows, then fades every slot out. Each entry is read by
 * the key "Text" plus its index: column 1 names the speaker, column 2 gives the seconds to hold,
 * and column 3 gives a TextManager key for the line.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class MovieSubtitle : MonoBehaviour 
{
	/// <summary>
	/// Needs at least six elements. The slot order is Blue 0, Narator 1, Yellow 2, Dwarf 3, King 4,
	/// Thomas 5, matching the branches in ShowSubtitleVisible.
	/// </summary>
	public SpriteText[] subtitle;
	protected string subName = string.Empty;
	/// <summary>
	/// One-based index of the current entry. Entry keys are built from it with the invariant
	/// culture, so the key format does not depend on the device culture.
	/// </summary>
	protected int indexSub = 1;
	
	void Start() 
	{
		indexSub = 1;
	}
	
	/// <summary>
	/// The track is loaded before anything is shown so that GetText reads the new entries. indexSub
	/// is not reset here, and each call starts another CheckingSubtitle chain.
	/// </summary>
	public void SetAndShowSubtitle(string nameItem)
	{
		subName = nameItem;
		TextSubtitle.LoadSubtitle(subName);
		ShowSubtitle();
	}
	
	/// <summary>
	/// Shows the current entry at once and then starts the timed chain, so the first entry's hold
	/// begins after it appears.
	/// </summary>
	void ShowSubtitle()
	{
		//SetColorSubtitle
		ShowSubtitleVisible();
		
		//WaitingSeconds
		StartCoroutine("CheckingSubtitle");
	}
	
	/// <summary>
	/// Picks the slot for the current speaker. It fades that slot in from transparent to opaque
	/// over 0.5 s when column 3 holds a key, or fades it out when column 3 is empty. It also fades
	/// the other five slots to transparent, so at most one speaker shows at a time.
	/// </summary>
	void ShowSubtitleVisible()
	{
		// Example: if entry Text3 has speaker Yellow and a non-empty column 3, slot 2 gets the
		// translated line and fades in, while slots 0, 1, 3, 4 and 5 fade out.
		if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),1) == "Blue")
		{
			if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3) != string.Empty)
			{
				// The text is set before the FromTo fade starts, and the fade always begins at
				// alpha 0. Consecutive lines by the same speaker therefore restart the fade-in.
				subtitle[0].Text = TextManager.GetText(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3), true);
				FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			else
			{
				// An entry with a speaker but an empty column 3 leaves every slot fading out for
				// its hold time.
				FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			
			FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
		else if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),1) == "Yellow")
		{
			if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3) != string.Empty)
			{
				subtitle[2].Text = TextManager.GetText(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3), true);
				FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			else
			{
				FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			
			FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
		else if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),1) == "Narator")
		{
			if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3) != string.Empty)
			{
				subtitle[1].Text = TextManager.GetText(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3), true);
				FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			else
			{
				FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			
			FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
		else if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),1) == "Dwarf")
		{
			if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3) != string.Empty)
			{
				subtitle[3].Text = TextManager.GetText(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3), true);
				FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			else
			{
				FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			
			FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
		else if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),1) == "King")
		{
			if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3) != string.Empty)
			{
				subtitle[4].Text = TextManager.GetText(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3), true);
				FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			else
			{
				FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			
			FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
		else if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),1) == "Thomas")
		{
			if(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3) != string.Empty)
			{
				subtitle[5].Text = TextManager.GetText(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),3), true);
				FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			else
			{
				FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			}
			
			FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
		else
		{
			// Reached for an empty or unrecognised speaker name. The comparisons are exact, so any
			// difference in case or spelling also falls here and hides all six slots.
			FadeTextAlpha.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeTextAlpha.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
	}
	
	IEnumerator CheckingSubtitle()
	{
		// Column 2 of the current entry is parsed with int.Parse, so it must be a whole number of
		// seconds. A non-integer value throws and ends the chain without the final fade.
		yield return new WaitForSeconds(int.Parse(TextSubtitle.GetText("Text"+indexSub.ToString(CultureInfo.InvariantCulture),2)));
		
		// Example: if GetCount() returns 5, entries 1 to 4 are shown in turn. When indexSub is 4,
		// the test 4 < 4 fails and the slots fade out after entry 4's hold.
		if(indexSub < TextSubtitle.GetCount() - 1)
		{
			// The index advances before the entry is shown, so the restarted coroutine waits on
			// the new entry's column 2.
			indexSub++;
			ShowSubtitleVisible();
			// Each pass starts a fresh coroutine by name instead of looping, which gives one chain
			// per SetAndShowSubtitle call.
			StartCoroutine("CheckingSubtitle");
		}
		else
		{
			// Fades every slot to transparent over 0.5 s, using FadeText.Do rather than the
			// FadeTextAlpha.Do used while stepping.
			FadeText.Do(subtitle[0], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeText.Do(subtitle[1], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeText.Do(subtitle[2], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeText.Do(subtitle[3], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeText.Do(subtitle[4], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
			FadeText.Do(subtitle[5], FadeText.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0f, null, null);
		}
	}
}
