/*
 * Tutorial step panel. Start registers Instance and sends skip and OK clicks to CheckClickButton.
 * OnSpawned shows the text for the current level and step. CheckClickButton restores the time
 * scales, asks LevelEditor for the next step, and dismisses the panel.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public UIButton arrowTuto;
	public UIButton bgTuto;
	public UIButton skipTuto;
	public UIButton okTuto;

	public SpriteText textTuto;

	protected static Tutorial instance;
	public static Tutorial Instance
	{
		get { return instance; }
	}
	
	private void Start()
	{
		// Each Start overwrites instance, so Instance returns the last started Tutorial.
		instance = this;

		skipTuto.SetValueChangedDelegate(CheckClickButton);
		okTuto.SetValueChangedDelegate(CheckClickButton);

		skipTuto.soundOnClick = SettingStructure.btnGlobal;
		skipTuto.soundOnOver = SettingStructure.btnGlobal;
		okTuto.soundOnClick = SettingStructure.btnGlobal;
		okTuto.soundOnOver = SettingStructure.btnGlobal;
	}

	private void OnSpawned()
	{
		textTuto.SetColor(new Color32(97,39,18,255));
		
		SettingStructure.BringInObjectWithoutFadeIn(gameObject);
		
		// Level 2 at step 3 loads the key "Tuto_2_3".
		textTuto.Text = TextManager.GetText("Tuto_" + GlobalDefines.Instance.NowLevel + "_" + UserInterface.Instance.idxTuto, true);

		foreach(UIButton btn in GetComponentsInChildren<UIButton>())
		{
			btn.SetColor(new Color(1,1,1,1));
		}
	}

	public void CheckClickButton(IUIObject obj)
	{
		TimeHourGlassKeeper.timescale = 1;
		Time.timeScale = 1;
		TimeFreezeKeeper.timescale = 1;
		// LevelEditor receives the GameObject of the button that was pressed.
		LevelEditor.Instance.CallNextTutorial(obj.gameObject);
		SettingStructure.DismissObject(gameObject);
	}
}
