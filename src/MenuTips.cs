/*
 * Shows a level's tips panel while game time is paused. OnSpawned freezes time, loads the level's
 * background and text, and wires the button. Either the button or Escape calls ResumeGame, which
 * restores time, may advance the level 6 tutorial, and dismisses the panel.
 */
using UnityEngine;

public class MenuTips : MonoBehaviour
{
	public exSprite bgLevel;
	public UIButton clickBtn;
	public SpriteText titleTxt;
	public SpriteText infoTxt;
	/// <summary>
	/// Stays 0 while Escape is accepted. Update sets it to 100 after resuming, and OnSpawned resets
	/// it to 0 for the next showing.
	/// </summary>
	protected int sequence = 0;

	protected static MenuTips instance = null;
	public static MenuTips Instance
	{
		get { return MenuTips.instance; }
	}

	private void OnSpawned()
	{
		// Only the first spawned panel becomes Instance; later spawns leave it unchanged.
		if(instance == null)
			instance = this;
		sequence = 0;

		Time.timeScale = 0;

		Texture t = Resources.Load("Interface/Tips/bg" + GlobalDefines.Instance.NowLevel) as Texture;
		// If no level image loads (for example, level 3 with no "bg3"), a generic texture is used
		// instead.
		if(t == null)
			bgLevel.renderer.material.mainTexture = Resources.Load("Interface/Tips/kotaktrans") as Texture;
		else
			bgLevel.renderer.material.mainTexture = t;
		titleTxt.Text = TextManager.GetText("Level") + " " + GlobalDefines.Instance.NowLevel;
		infoTxt.Text = TextManager.GetText("Tips_" + GlobalDefines.Instance.NowLevel);
		
		clickBtn.SetValueChangedDelegate(CloseMenuTips);

		SettingStructure.BringInObject(gameObject);
	}

	private void CloseMenuTips(IUIObject obj)
	{
		ResumeGame();
	}

	private void ResumeGame()
	{
		Time.timeScale = 1f;

		// These copies are taken after timeScale is set, so all three animation systems resume at
		// 1.
		EZAnimator.timeScale = Time.timeScale;
		Ex2dAnimator.timeScale = Time.timeScale;
		SpriteAnimationPump.timeScale = Time.timeScale;

		UserInterface.Instance.checkPauseSequence = 0;

		// On level 6, an active tutorial is advanced as if its OK button had been pressed.
		if(GlobalDefines.Instance.NowLevel == 6)
		{
			if(Tutorial.Instance != null && Tutorial.Instance.gameObject.activeInHierarchy)
				Tutorial.Instance.CheckClickButton(Tutorial.Instance.okTuto);
		}

		SettingStructure.DismissObjectWithoutFadeOut(gameObject);
	}
	
	private void Update()
	{
		switch (sequence)
		{
			case 0:
				// Acts on key release, and only when UIManager is not blocking input.
				if (Input.GetKeyUp (KeyCode.Escape) && !UIManager.instance.blockInput)
				{
					ResumeGame ();
					sequence = 100;
				}
				break;
		}
	}

}
