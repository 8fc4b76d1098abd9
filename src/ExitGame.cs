/*
 * Quit-confirmation panel: Yes or Enter call Application.Quit, while No or Escape dismiss the
 * panel and stop its key handling.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour {
	public UIButton yesExit;
	public UIButton noExit;
	protected int sequence;
	// Use this for initialization
	void Start () {
		yesExit.SetValueChangedDelegate(new EZValueChangedDelegate(ExitNow));
		noExit.SetValueChangedDelegate(new EZValueChangedDelegate(DestroyNow));		
			
		yesExit.soundOnClick = SettingStructure.btnGlobal;
		yesExit.soundOnOver = SettingStructure.btnGlobal;
		
		noExit.soundOnClick = SettingStructure.btnGlobal;
		noExit.soundOnOver = SettingStructure.btnGlobal;
	}

	void OnSpawned() {
		SettingStructure.BringInObject(gameObject);
		sequence = 0;
	}
	
	void ExitNow(IUIObject obj) {
		QuitGame();
	}
	
	void QuitGame() {
		// Application.Quit does nothing in the editor, so there sequence stays 0 and the panel
		// keeps listening for keys.
		if(!Application.isEditor) {
			sequence = 100;
		}
		Application.Quit();
	}
	
	void DestroyNow(IUIObject obj) {
		SettingStructure.DismissObject(gameObject);
		sequence = 100;
	}

	// Update is called once per frame
	public void Update () {
		switch (sequence) {
		case 0 :	//SHOW
			if (Input.GetKeyUp (KeyCode.Escape) && !UIManager.instance.blockInput) {
	            SettingStructure.DismissObject(gameObject);
				sequence = 100;
			}
			
			if ( Input.GetKeyUp( KeyCode.Return ) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
	            if(!UIManager.instance.blockInput) {
					QuitGame();
				}
			}
			break;
		case 100 :	//HIDE
			break;
		}
	}
}
