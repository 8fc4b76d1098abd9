/*
 * Plays a scripted cutscene conversation over the game screen and then removes itself. Start waits
 * half a second and plays the entry named after the current level. The backdrop and black strips
 * animate in, and each line's portrait fade calls StartConversation, which starts typing and opens
 * click handling. Update drives the rest through the sequence field: a click while typing shows
 * the whole line, and the next click either moves to the next line or, after the last one, runs
 * ConversationFinish. That fades everything out, slides the strips away and ends in DestroyDialog,
 * which spawns a level notice or the click-to-start prompt and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// One line of a dialog: who speaks, which portrait of that speaker's array to show, and the text,
/// which is upper-cased and passed through TextManager.GetText before display.
/// </summary>
[System.Serializable]
public class Conversation{
    public CharacterTalk characterTalk;
    /// <summary>
    /// Index into charGiselle, charDwarf or charWizard, whichever matches characterTalk. It must
    /// lie inside that array, or no portrait fade carries the StartConversation callback and the
    /// line never starts typing.
    /// </summary>
    public int expressionIdx;
	public string text;
}

[System.Serializable]
public class AllDialog{
	/// <summary>
	/// Compared exactly with the name PlayDialog receives, such as "Level 3" from
	/// WaitLoadingFadeOut.
	/// </summary>
	public string dialogName;
	public List<Conversation> conversation;
}

public class Dialog : MonoBehaviour {
	
	/// <summary>
	/// Index into allDialog of the dialog being played. PlayDialog leaves it unchanged when no name
	/// matches, so it then replays whichever entry was chosen before, which is 0 the first time.
	/// </summary>
	protected int idxDialog;
	protected int idxConv;
	protected UIButtonMaxi characterShowing;
	protected string txtWhichDialog = string.Empty;
	
	/// <summary>
	/// Set only after a line has begun typing, and cleared as soon as a click or skip acts on it,
	/// so one click can neither advance two lines nor start ConversationFinish twice.
	/// </summary>
	protected bool canSkip;
	
	protected CharacterTalk lastTalk;
	
	public Typewriter textOther;
	public Typewriter textGiselle;
	
	/// <summary>
	/// Translated text of the current line, kept so that a click during typing can put the whole
	/// line into the text sprite at once.
	/// </summary>
	protected string textToShow = string.Empty;
	
	public Transform[] spawnNotifications;
	public exSprite[] blackStrip;
	public UIButton bgBlend;
	public UIButton btnSkip;
	public UIButton[] charGiselle;
	public UIButton[] charDwarf;
	public UIButton[] charWizard;
	public UIButton[] bgDialog;
	
	// ------ 0 = none, 50 = proses, 200 = complete
	protected int sequence = 0;
	
	/// <summary>
	/// Set by the skip button. StartConversation reads it so that portrait fades still running
	/// after a skip do not restart typing, and ConversationFinish reads it to drop its one-second
	/// pause.
	/// </summary>
	protected bool skip = false;
	
	public List<AllDialog> allDialog;
	
	public void Start()
	{
		StartCoroutine(WaitLoadingFadeOut());
	}
	
	IEnumerator WaitLoadingFadeOut()
	{
		yield return new WaitForSeconds(0.5f);
		// With NowLevel 3 this plays the entry named "Level 3".
		PlayDialog("Level " + GlobalDefines.Instance.NowLevel);
	}
	
	public void PlayDialog(string whichDialog)
	{
		txtWhichDialog = whichDialog;
		for(int a=0; a < allDialog.Count; a++)
		{
			if(allDialog[a].dialogName == whichDialog)
			{
				idxDialog = a;
				break;
			}
		}
		
		bgBlend.Hide(false);
		bgBlend.GetComponent<BoxCollider>().enabled = true;
		idxConv = 0;
		canSkip = false;
		
		// Raises bgBlend's alpha from 0 to 0.6 over 0.5 s. Its completion runs FadeBGDialog, which
		// starts the first line, so nothing is typed until this fade ends.
		FadeSprite.Do(bgBlend,
                      EZAnimation.ANIM_MODE.By,
                      new Color(1f,1f,1f,0f),
                      new Color(1f,1f,1f,0.6f),
                      new EZAnimation.Interpolator(EZAnimation.linear),
                      0.5f, 0f, null, FadeBGDialog);
		// Both strips move to y = 322 and y = -322 alongside the backdrop fade; WaitFadeOutDialog
		// sends them to 452 and -452 on exit.
		AnimatePosition.Do(blackStrip[0].gameObject,
                           EZAnimation.ANIM_MODE.To,
                           new Vector3(0,322,-1),
                           new EZAnimation.Interpolator(EZAnimation.linear),
                           0.5f, 0f, null, null);
		AnimatePosition.Do(blackStrip[1].gameObject,
                           EZAnimation.ANIM_MODE.To,
                           new Vector3(0,-322,-1),
                           new EZAnimation.Interpolator(EZAnimation.linear),
                           0.5f, 0f, null, null);
		
		// Skip is wired here, and StartConversation fades the button in if it is hidden when a
		// line starts.
		btnSkip.SetValueChangedDelegate(SkipDialog);
		btnSkip.soundOnClick = SettingStructure.btnGlobal;
		btnSkip.soundOnOver = SettingStructure.btnGlobal;
	}
	
	void SkipDialog(IUIObject obj)
	{
		skip = true;
		btnSkip.Hide(true);
		
		// Clearing canSkip keeps Update's click handling from starting a second
		// ConversationFinish.
		canSkip = false;
		StartCoroutine(ConversationFinish());
	}
	
	void FadeBGDialog(EZAnimation anim)
	{
		// The background panels fade in over 0.2 s while FadeInDialog starts at once, without
		// waiting for them.
		foreach(UIButton bg in bgDialog)
		FadeSprite.Do(bg,
                          EZAnimation.ANIM_MODE.By,
                          new Color(1f,1f,1f,0f),
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0f, null, null);
		
		FadeInDialog();
	}
	
	void FadeInDialog()
	{
		// Fades the speaker's chosen expression to opaque, with StartConversation as its
		// completion, and fades every other expression of that speaker to transparent. For Dwarf
		// or Wizard the other of the two is cleared as well, while Giselle's portraits are left as
		// they are. Example: a Dwarf line with expressionIdx 2 and four dwarf sprites fades
		// sprites 0, 1 and 3 out, fades sprite 2 in, and fades all wizard sprites out.
		if(allDialog[idxDialog].conversation[idxConv].characterTalk == CharacterTalk.Giselle)
		{
			for(int a=0; a < charGiselle.Length; a++)
			{
				if(a == allDialog[idxDialog].conversation[idxConv].expressionIdx)
				{
					FadeSprite.Do(charGiselle[a],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, StartConversation);
				}
				else
				{
					FadeSprite.Do(charGiselle[a],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
				}
			}
		}
		else if(allDialog[idxDialog].conversation[idxConv].characterTalk == CharacterTalk.Dwarf)
		{
			for(int a=0; a < charDwarf.Length; a++)
			{
				if(a == allDialog[idxDialog].conversation[idxConv].expressionIdx)
				{
					FadeSprite.Do(charDwarf[a],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, StartConversation);
				}
				else
				{
					FadeSprite.Do(charDwarf[a],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
				}
			}
			
			foreach(UIButton obj in charWizard)
			FadeSprite.Do(obj,
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
		}
		else if(allDialog[idxDialog].conversation[idxConv].characterTalk == CharacterTalk.Wizard)
		{
			for(int a=0; a < charWizard.Length; a++)
			{
				if(a == allDialog[idxDialog].conversation[idxConv].expressionIdx)
				{
					FadeSprite.Do(charWizard[a],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, StartConversation);
				}
				else
				{
					FadeSprite.Do(charWizard[a],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
				}
			}
			
			foreach(UIButton obj in charDwarf)
			FadeSprite.Do(obj,
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
		}
		
		// On the first line, the speaker of line two is faded in too, so both parties are on
		// screen from the start. This reads conversation[1], so every dialog needs at least two
		// lines.
		if(idxConv == 0)
		{
			if(allDialog[idxDialog].conversation[1].characterTalk == CharacterTalk.Giselle)
			{
				FadeSprite.Do(charGiselle[allDialog[idxDialog].conversation[1].expressionIdx],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
			}
			else if(allDialog[idxDialog].conversation[1].characterTalk == CharacterTalk.Dwarf)
			{
				FadeSprite.Do(charDwarf[allDialog[idxDialog].conversation[1].expressionIdx],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
			}
			else if(allDialog[idxDialog].conversation[1].characterTalk == CharacterTalk.Wizard)
			{
			    // On level 2, a Wizard second line shows the dwarf sprite at that expression index
			    // instead of a wizard one.
			    if(GlobalDefines.Instance.NowLevel == 2) {
				    FadeSprite.Do(charDwarf[allDialog[idxDialog].conversation[1].expressionIdx],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
			    } else {
				    FadeSprite.Do(charWizard[allDialog[idxDialog].conversation[1].expressionIdx],
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0.0f, null, null);
				}
			}
		}
		
		// The translated text goes into Giselle's box or into the box shared by the other
		// speakers, and is kept in textToShow. Typing itself waits for StartConversation.
		if(allDialog[idxDialog].conversation[idxConv].characterTalk == CharacterTalk.Giselle)
		{
			textToShow = TextManager.GetText(allDialog[idxDialog].conversation[idxConv].text.ToUpper(), true);
			textGiselle.text = textToShow;
		}
		else
		{
			textToShow = TextManager.GetText(allDialog[idxDialog].conversation[idxConv].text.ToUpper(), true);
			textOther.text = textToShow;
		}
	}
	
	/// <summary>
	/// Runs when the speaker's portrait fade finishes. Typing and click handling start only from
	/// here, unless the dialog was skipped during the fade.
	/// </summary>
	void StartConversation(EZAnimation anim)
	{
		if(skip)
			return;
		// The skip button appears when the first line finishes its portrait fade and fades from 0
		// to full alpha over 0.2 s; later lines find it already shown.
		if(btnSkip.IsHidden())
		{
			btnSkip.Hide(false);
			FadeSprite.Do(btnSkip,
                      EZAnimation.ANIM_MODE.By,
                      new Color(1f,1f,1f,0f),
                      new Color(1f,1f,1f,1f),
                      new EZAnimation.Interpolator(EZAnimation.linear),
                      0.2f, 0f, null, null);
		}
		
		if(allDialog[idxDialog].conversation[idxConv].characterTalk == CharacterTalk.Giselle)
		textGiselle.Start();
		else
		textOther.Start();
		
		// Opens Update's click handling in typing state 50.
		canSkip = true;
		sequence = 50;
	}
	
	/// <summary>
	/// Puts Update straight into state 200, as if the line had been completed by a click.
	/// </summary>
	void NextConversation()
	{
		sequence = 200;
	}
	
	IEnumerator ConversationFinish()
	{
		// A skip starts the exit at once; a normal end holds the last line for one second before
		// fading.
		if(skip)
		yield return new WaitForSeconds(0f);
		else
		yield return new WaitForSeconds(1f);
		
		foreach(UIButton obj in charGiselle)
		FadeSprite.Do(obj,
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0f, null, null);
		foreach(UIButton obj in charDwarf)
		FadeSprite.Do(obj,
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0f, null, null);
		foreach(UIButton obj in charWizard)
		FadeSprite.Do(obj,
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0f, null, null);
		foreach(UIButton bg in bgDialog)
		FadeSprite.Do(bg,
                          EZAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,0f),
                          new EZAnimation.Interpolator(EZAnimation.linear),
                          0.2f, 0f, null, null);
		
		// Only the Giselle text fade carries the WaitFadeOutDialog callback, so this 0.2 s fade
		// times the rest of the exit while the other fades run alongside it.
		FadeTextAlpha.Do(textGiselle.GetComponentInChildren<SpriteText>(),
                      EZAnimation.ANIM_MODE.To,
                      new Color(1f,1f,1f,0f),
                      new EZAnimation.Interpolator(EZAnimation.linear),
                      0.2f, 0f, null, WaitFadeOutDialog);
		FadeTextAlpha.Do(textOther.GetComponentInChildren<SpriteText>(),
                      EZAnimation.ANIM_MODE.To,
                      new Color(1f,1f,1f,0f),
                      new EZAnimation.Interpolator(EZAnimation.linear),
                      0.2f, 0f, null, null);
	}
	
	void WaitFadeOutDialog(EZAnimation anim)
	{
		// bgBlend fades out over 0.5 s and its completion calls DestroyDialog, while the strips
		// slide off over the same time.
		FadeSprite.Do(bgBlend,
                      EZAnimation.ANIM_MODE.To,
                      new Color(1f,1f,1f,0f),
                      new EZAnimation.Interpolator(EZAnimation.linear),
                      0.5f, 0f, null, DestroyDialog);
		AnimatePosition.Do(blackStrip[0].gameObject,
                           EZAnimation.ANIM_MODE.To,
                           new Vector3(0,452,-1),
                           new EZAnimation.Interpolator(EZAnimation.linear),
                           0.5f, 0f, null, null);
		AnimatePosition.Do(blackStrip[1].gameObject,
                           EZAnimation.ANIM_MODE.To,
                           new Vector3(0,-452,-1),
                           new EZAnimation.Interpolator(EZAnimation.linear),
                           0.5f, 0f, null, null);
	}
	
	void DestroyDialog(EZAnimation anim)
	{
		// Listed levels get a notice prefab from spawnNotifications[NowLevel - 1], so level 29
		// uses element 28 and the array must be at least that long. Every other level shows the
		// click-to-start prompt instead.
		switch(GlobalDefines.Instance.NowLevel)
		{
		case 2:
		case 4:
		case 5:
		case 6:
		case 7:
		case 13:
		case 16:
		case 21:
		case 25:
		case 29:
			Transform notificationInfo = PoolManager.Pools["PoolObject"].Spawn(spawnNotifications[GlobalDefines.Instance.NowLevel-1]);
			// A null result from Spawn skips renaming the notice and parenting it at the centre of
			// UserInterface.
			if(notificationInfo != null)
			{
				notificationInfo.name = "NoticeBG" + GlobalDefines.Instance.NowLevel;
				notificationInfo.transform.parent = UserInterface.Instance.transform;
				notificationInfo.transform.localPosition = Vector3.zero;
			}
			break;
		default:
			UserInterface.Instance.ShowClickToStart();
			break;
		}
		
		// The notice or prompt is set up before this object is destroyed.
		if(gameObject)
		Destroy(gameObject);
	}
	
	void Update()
	{
		switch(sequence)
		{
		case 0:
			break;
		// State 50, typing: a click made while UserInterface.checkPauseSequence is 0 stops the
		// typewriter, writes the whole line into its text sprite and moves to state 200.
		case 50:
			if(Input.GetMouseButtonUp(0) && UserInterface.Instance.checkPauseSequence == 0)
			{
				if(allDialog[idxDialog].conversation[idxConv].characterTalk == CharacterTalk.Giselle)
				{
					textGiselle.Stop();
					textGiselle.gameObject.GetComponentInChildren<SpriteText>().Text = textToShow;
				}
				else
				{
					textOther.Stop();
					textOther.gameObject.GetComponentInChildren<SpriteText>().Text = textToShow;
				}
				sequence = 200;
			}
			break;
		case 100:
			break;
		case 200:
			if(Input.GetMouseButtonUp(0) && UserInterface.Instance.checkPauseSequence == 0)
			{
				sequence = 0;
				if(canSkip && idxConv < (allDialog[idxDialog].conversation.Count-1))
				{
					idxConv++;
					
					canSkip = false;
					FadeInDialog();
				}
				else
				{
					// When canSkip is already false, a skip or the finish has already begun, so
					// the click does nothing.
					if(canSkip)
					{
					btnSkip.Hide(true);
					
					canSkip = false;
					StartCoroutine(ConversationFinish());
					}
				}
			}
			break;
		}
	}
}
