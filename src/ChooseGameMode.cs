/*
 * Game-mode picker panel that offers two mutually exclusive toggles, time and relax, and starts a
 * fresh run in the chosen mode. Start wires the buttons and pointer input once, and OnSpawned
 * restores the default of time on and relax off each time the panel is spawned again. Tapping one
 * toggle sets the other to the opposite state, and hovering shows or hides the layer of the
 * current state. Confirming through OK or Enter calls LoadLevel, which resets the save data and
 * fades the menu to black. Cancel, the blend button or Escape dismiss the panel.
 */
using UnityEngine;

public class ChooseGameMode : MonoBehaviour {
	public UIButton blendBtn;
	public UIButton btnOK;
	public UIButton btnCancel;
	public UIStateToggleBtn timeMode;
	public UIStateToggleBtn relaxMode;
	/// <summary>
	/// Panel state read by Update: 0 means shown and listening for Escape and Enter, and 100 means
	/// hidden and ignoring keys.
	/// </summary>
	protected int sequence = 0;
	// Use this for initialization
	void Start () {
		btnOK.SetValueChangedDelegate(new EZValueChangedDelegate(PlayNow));
		
		btnCancel.SetValueChangedDelegate(new EZValueChangedDelegate(DestroyNow));
		
		blendBtn.SetValueChangedDelegate(new EZValueChangedDelegate(DestroyNow));
		
		timeMode.SetInputDelegate(new EZInputDelegate(ChangeOverState));
		relaxMode.SetInputDelegate(new EZInputDelegate(ChangeOverState));
		
		// Force the default pair of time on and relax off; each toggle is flipped only when its
		// state differs from that default.
		if(relaxMode.StateName == "On")
			relaxMode.ToggleState();
		if(timeMode.StateName == "Off")
			timeMode.ToggleState();
			
		btnOK.soundOnClick = SettingStructure.btnGlobal;
		btnOK.soundOnOver = SettingStructure.btnGlobal;
		
		btnCancel.soundOnClick = SettingStructure.btnGlobal;
		btnCancel.soundOnOver = SettingStructure.btnGlobal;
		
	}

	/// <summary>
	/// Start runs only once per object, so a panel reused on a later spawn relies on this to
	/// restore the default toggles and reopen key handling.
	/// </summary>
	void OnSpawned() {
		if(relaxMode.StateName == "On")
			relaxMode.ToggleState();
		if(timeMode.StateName == "Off")
			timeMode.ToggleState();
			
		SettingStructure.BringInObject(gameObject);
		sequence = 0;
	}
	
	void ChangeOverState(ref POINTER_INFO ptr) {
		UIStateToggleBtn currentState = ptr.targetObj as UIStateToggleBtn;
		switch(ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.MOVE :
			if(currentState != null && currentState.StateName == "On") {
				// Hovering reveals the layer for the toggle's current state; the MOVE_OFF case
				// below hides it again.
				currentState.layers[currentState.GetStateIndex("On")].Hide(false);
			}
			else if(currentState != null && currentState.StateName == "Off") {
				currentState.layers[currentState.GetStateIndex("Off")].Hide(false);
			}
			break;
		case POINTER_INFO.INPUT_EVENT.PRESS:
		case POINTER_INFO.INPUT_EVENT.DRAG:
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE :
		case POINTER_INFO.INPUT_EVENT.TAP :
			// The toggles are told apart by GameObject name, so renaming either object in the
			// scene stops the pairing.
			if(currentState != null && currentState.name == "TimeMode") {
				if(currentState.StateName == "On") {
					// The other toggle takes the opposite of the state just tapped.
					relaxMode.SetToggleState("Off");
				}
				else if(currentState.StateName == "Off") {
					relaxMode.SetToggleState("On");
				}
			}
			else if(currentState != null && currentState.name == "RelaxMode"){
				if(currentState.StateName == "On") {
					timeMode.SetToggleState("Off");
				}
				else if(currentState.StateName == "Off") {
					timeMode.SetToggleState("On");
				}
			}
			break;
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF :
			if(currentState != null && currentState.StateName == "On") {
				currentState.layers[currentState.GetStateIndex("On")].Hide(true);
			}
			else if(currentState != null && currentState.StateName == "Off") {
				currentState.layers[currentState.GetStateIndex("Off")].Hide(true);
			}
			break;
		}
	}

		
	void PlayNow(IUIObject obj) {
		LoadLevel();
	}
	
	void LoadLevel() {
		// A new run always begins at level 1. If neither toggle is On, GameLevel keeps whatever
		// value it already had.
		GlobalDefines.Instance.NowLevel = 1;
		if(timeMode.StateName == "On")
			GlobalDefines.Instance.GameLevel = GameLevel.Time;
		else if(relaxMode.StateName == "On")
			GlobalDefines.Instance.GameLevel = GameLevel.Relax;
		SaveStructure.levelNow = GlobalDefines.Instance.NowLevel;
		SaveStructure.gameLevel = (int)GlobalDefines.Instance.GameLevel;
		// Every level status is reset to Present, so earlier progress in this save is replaced
		// before Save writes it.
		for(int i = 0; i < SaveStructure.levelStatuses.Length; i++) {
			SaveStructure.levelStatuses[i] = LevelStatus.Present;
		}
		SaveStructure.openedLevel = GlobalDefines.Instance.NowLevel;
		SaveStructure.skipTutorial = false;
		
		SaveStructure.Save();
		MainMenu.Instance.FadeInBlackTexture(true);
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
			
			// Enter acts like OK but also moves to 100, so Update ignores further key presses from
			// this panel.
			if ( Input.GetKeyUp( KeyCode.Return ) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
	            if(!UIManager.instance.blockInput) {
					LoadLevel();
					sequence = 100;
				}
			}
			break;
		case 100 :	//HIDE
			break;
		}
	}
}
