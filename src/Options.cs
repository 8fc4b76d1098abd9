/*
 * Runs an options panel. Start finds its sliders, toggles and buttons by scene object name, hooks
 * up their delegates and loads their values from SettingStructure. OnSpawned reloads those values
 * each time the panel is spawned. Music and ambience sliders change volume through AudioMaxi while
 * the panel is open. OK writes the controls back to SettingStructure and saves them; Cancel
 * restores audio, fullscreen and cursor from the stored settings. Escape and Enter in Update take
 * the same close path, and LateUpdate forces fullscreen on small screens once the first frame
 * after spawning has passed.
 */
using UnityEngine;
using System.Collections;

public class Options : MonoBehaviour {
	
	/// <summary>
	/// Spawned at most once, from LateUpdate, when fullscreen is forced back on.
	/// </summary>
	public Transform spawnNoWindowAlt;
	
	public Transform spawnNoFullScreen; 
	public Transform spawnNoWindow; 
	
	public Transform spawnCredits;
	/// <summary>
	/// At 0, Update listens for Escape and Enter; 100 switches that off after a close or after the
	/// credits are opened.
	/// </summary>
	[HideInInspector]
	public int sequence;
	
	public UIButton blackTex;
	protected UISlider sliderSound;
	protected UISlider sliderMusic;
	protected UISlider sliderAmbience;
	
	protected UIStateToggleBtn toggleFullScreen;
	protected UIStateToggleBtn toggleCustomCursor;
	
	protected UIButton btnCancel;
	protected UIButton btnOK;
	protected UIButton btnCredit;
	
	/// <summary>
	/// Set in Start; OnSpawned refreshes the controls only when this is non-null, so that they are
	/// already cached.
	/// </summary>
	protected static Options instance;
	
	public static Options Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Stays true from spawn until the end of that frame, and LateUpdate does nothing while it is
	/// true.
	/// </summary>
	protected bool isFirst = true;
	
	
	
	
	// Use this for initialization
	void Start () {
		instance = this;
		
		// Each lookup needs an active object with exactly this name; if one is missing, Find
		// returns null and GetComponent throws.
		sliderSound = GameObject.Find("Slider_Sound_Volume").GetComponent<UISlider>();
		sliderMusic = GameObject.Find("Slider_Music_Volume").GetComponent<UISlider>();
		sliderAmbience = GameObject.Find("Slider_Ambience_Volume").GetComponent<UISlider>();
		
		toggleFullScreen = GameObject.Find("Toggle_FullScreen").GetComponent<UIStateToggleBtn>();
		toggleCustomCursor = GameObject.Find("Toggle_CustomCursor").GetComponent<UIStateToggleBtn>();
	
		
		btnCancel = GameObject.Find("ButtonCancelOptions").GetComponent<UIButton>();
		btnOK = GameObject.Find("ButtonOKOptions").GetComponent<UIButton>();
		btnCredit = GameObject.Find("ButtonCreditOptions").GetComponent<UIButton>();
		
		btnCancel.soundOnClick = SettingStructure.btnGlobal;
		btnCancel.soundOnOver = SettingStructure.btnGlobal;
		
		btnOK.soundOnClick = SettingStructure.btnGlobal;
		btnOK.soundOnOver = SettingStructure.btnGlobal;
		
		btnCredit.soundOnClick = SettingStructure.btnGlobal;
		btnCredit.soundOnOver = SettingStructure.btnGlobal;
		
		sliderSound.defaultValue  = SettingStructure.sfxVolume;
		sliderMusic.defaultValue = SettingStructure.musicVolume;
		sliderAmbience.defaultValue = SettingStructure.environmentVolume;
		
		sliderSound.Value = SettingStructure.sfxVolume;
		sliderMusic.Value = SettingStructure.musicVolume;
		sliderAmbience.Value = SettingStructure.environmentVolume;
		
		// The input delegate sees raw pointer events, so the test sound can play on release,
		// separately from value changes.
		sliderSound.SetInputDelegate(PlaySFXTest);
		
		sliderSound.SetValueChangedDelegate(SetSoundVolume);
		sliderMusic.SetValueChangedDelegate(SetMusicVolume);
		sliderAmbience.SetValueChangedDelegate(SetAmbienceVolume);
	
		toggleFullScreen.SetValueChangedDelegate(ToggleFullScreen);
		toggleCustomCursor.SetValueChangedDelegate(ToggleCustomCursor);
		
		// OK and Cancel share one handler, which tells them apart by the clicked object's name.
		btnCancel.SetValueChangedDelegate(CloseOptions);
		btnOK.SetValueChangedDelegate(CloseOptions);
		btnCredit.SetValueChangedDelegate(ClickCredit);
	
		
		// Toggle states are the strings "On", "Off" and "Disable", and other methods compare
		// StateName against them.
		toggleFullScreen.SetToggleState(SettingStructure.fullscreen ?  "On" : "Off");
		toggleCustomCursor.SetToggleState(SettingStructure.customCursor ? "On" : "Off");
	}
	
	void OnSpawned() {
		if(instance != null ) {
			sliderSound.defaultValue  = SettingStructure.sfxVolume;
			sliderMusic.defaultValue = SettingStructure.musicVolume;
			sliderAmbience.defaultValue = SettingStructure.environmentVolume;
	
			sliderSound.Value = SettingStructure.sfxVolume;
			sliderMusic.Value = SettingStructure.musicVolume;
			sliderAmbience.Value = SettingStructure.environmentVolume;
			
			toggleFullScreen.SetToggleState(SettingStructure.fullscreen ?  "On" : "Off");
			toggleCustomCursor.SetToggleState(SettingStructure.customCursor ? "On" : "Off");
		}
		// Reset on every spawn; the coroutine clears it after the frame ends, so LateUpdate skips
		// the first frame.
		isFirst = true;
		StartCoroutine("WaitAWhileToPreventChangeDelegateEnter");
		if(GlobalDefines.Instance.OptionMode == OptionMode.Menu) {
			blackTex.width = 1424;
			blackTex.height = 768;
		}
		
		SettingStructure.BringInObject(gameObject);
		
		sequence = 0;
		
		// Outside the editor a screen of 1024 or less wide, or 800 or less tall, disables the
		// toggle; for example 1280x800 is disabled because its height is 800.
		if(Application.isEditor == false) {
			if(GlobalDefines.Instance.ScreenWidth <= 1024 || GlobalDefines.Instance.ScreenHeight <= 800) {
				toggleFullScreen.SetToggleState("Disable");
			}
		}
		
		Resolution res = Screen.currentResolution;
		if(res.height > res.width) {
			// The flag in GlobalDefines limits the portrait-screen notice to one showing, no
			// matter how often the panel is reopened.
			if(GlobalDefines.Instance.AlreadyShowNoSupportFullscreen == false) {
				GlobalDefines.Instance.AlreadyShowNoSupportFullscreen = true;
				PathologicalGames.PoolManager.Pools["PoolObject"].Spawn(spawnNoFullScreen, new Vector3(0f,0f,-55f), Quaternion.identity);
			}
		}
		
		
		// The same size test applies here, and IsNoWindowMode is set before spawning so this
		// notice also shows only once.
		if(GlobalDefines.Instance.ScreenWidth <= 1024 || GlobalDefines.Instance.ScreenHeight <= 800) {
			if(GlobalDefines.Instance.IsNoWindowMode == false) {
				GlobalDefines.Instance.IsNoWindowMode = true;
				PathologicalGames.PoolManager.Pools["PoolObject"].Spawn(spawnNoWindow, new Vector3(0f,0f,-55f), Quaternion.identity);
			}
		}
	}
	
	void ClickCredit(IUIObject obj) {
		// The credits go under the panel's parent at z -55; sequence 100 keeps Escape and Enter
		// from closing the options panel underneath them.
		Transform credit = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn(spawnCredits);
		if(credit != null) {
			credit.name = "Credit";
			credit.transform.parent = this.transform.parent;
			credit.transform.localPosition = new Vector3(0f, 0f, -55f);
		}
		
		sequence = 100;
	}
	
	IEnumerator WaitAWhileToPreventChangeDelegateEnter() {
		yield return new WaitForEndOfFrame();
		isFirst = false;
	}

	void SetMusicVolume(IUIObject obj) {
		AudioMaxi.SetVolumeBGM(sliderMusic.Value);
	}
	
	void SetAmbienceVolume(IUIObject obj) {
		AudioMaxi.SetVolumeAmbience(sliderAmbience.Value);
	}
	
	/// <summary>
	/// Only tap and release events play the test sound, so dragging the slider does not repeat it;
	/// the button volume changes now and Cancel restores it later.
	/// </summary>
	void PlaySFXTest(ref POINTER_INFO ptr) {	
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			AudioMaxi.PlaySFX("button_2", sliderSound.Value);
			SettingStructure.btnGlobal.volume = sliderSound.Value;
		}
	}
	
	void SetSoundVolume(IUIObject obj) {
	}
	
	void ToggleFullScreen(IUIObject obj) {
	}
	
	public void ToogleFullScreen(string state) {
		toggleFullScreen.SetToggleState(state);
	}
	
	void ToggleCustomCursor(IUIObject obj) {
	}
	
	/// <summary>
	/// Runs only while the toggle reads "On". With low FPS, 1920x1080 passes the 16 and 9 checks
	/// and gets 1600x900, while 1920x1200 fails the 9 check and gets 1360x768. With high FPS,
	/// Screen.resolutions is scanned from the end for a width divisible by 16 of at least 1024x768;
	/// a match sets keepAspectRatio true and returns before the false assignment at the end.
	/// </summary>
	void SetAspectRatio() {
		if(toggleFullScreen.StateName == "On") {
			if(GlobalDefines.Instance.IsHighFramePerSeconds == false) {
				bool lowResolutionSet = false;
				if(Screen.currentResolution.width % 16 == 0) {
					if(Screen.currentResolution.height % 9 == 0) {
						Screen.SetResolution(1600, 900, true);
						print("Low FPS Detected, Set Screen to 1600 900");
						lowResolutionSet = true;
					}
				}
				
				if(lowResolutionSet == false && Screen.currentResolution.width % 16 == 0) {
					if(Screen.currentResolution.height % 10 == 0) {
						Screen.SetResolution(1360, 768, true);
						print("Low FPS Detected, Set Screen to 1360 768");
					}
				}
			}else{
				if(GlobalDefines.Instance.GameStatus != GameStatus.Editor) {
					Resolution[] resolutions = Screen.resolutions;
					
					for(int i = resolutions.Length - 1; i > -1; --i) {
						if(resolutions[i].width % 16 == 0 && resolutions[i].width >= 1024 && resolutions[i].height >= 768) {
							Screen.SetResolution(resolutions[i].width, resolutions[i].height, true);
							print("High FPS Detected, Set Screen to " + resolutions[i].width + " " + resolutions[i].height);
							SettingStructure.keepAspectRatio = true;
							return;
						}
					}
				}
			}
			SettingStructure.keepAspectRatio = false;
		}
	}

	void CloseOptions(IUIObject obj) {	
		// In game mode, timeScale stays 0 after closing and PauseGame's sequence goes back to 0.
		if(GlobalDefines.Instance.OptionMode == OptionMode.Game) {
			Time.timeScale = 0.0f;
			PauseGame.Instance.sequence = 0;
		}
		
		// Any object whose name lacks "OK" is handled as a cancel, including btnCancel when Escape
		// passes it in.
		if(obj.name.Contains("OK")) {
			SettingStructure.musicVolume = sliderMusic.Value;
			SettingStructure.sfxVolume = sliderSound.Value;
			
			SettingStructure.btnGlobal.volume = SettingStructure.sfxVolume;
			
			SettingStructure.environmentVolume = sliderAmbience.Value;
			SettingStructure.customCursor = toggleCustomCursor.StateName != "Off";
			SettingStructure.fullscreen = toggleFullScreen.StateName != "Off";
			Screen.fullScreen = SettingStructure.fullscreen;
			
			SettingStructure.Save();
			
			SettingStructure.DismissObject(gameObject);
			
			// The cursor switch waits 0.2 seconds: "Off" gives cursor 1, "On" gives 0, and any
			// other state leaves the cursor unchanged.
			StartCoroutine("WaitAWhileToChangeCursor");
		
		}else{
			CancelOptions();
		}
	}
	
	
	
	IEnumerator WaitAWhileToChangeCursor() {
		yield return new WaitForSeconds(0.2f);
		
		if(toggleCustomCursor.StateName == "Off") {
			CustomCursor.Instance.SetCurrentCursor(1);
		}else if(toggleCustomCursor.StateName == "On") {
			CustomCursor.Instance.SetCurrentCursor(0);
		}
	}
	
	public void CancelOptions() {
		// The sliders already applied music and ambience volumes live, so cancelling has to push
		// the stored values back.
		AudioMaxi.SetVolumeBGM(SettingStructure.musicVolume);
		AudioMaxi.SetVolumeAmbience(SettingStructure.environmentVolume);
		SettingStructure.btnGlobal.volume = SettingStructure.sfxVolume;
		
		Screen.fullScreen = SettingStructure.fullscreen;
		
		CustomCursor.Instance.SetCurrentCursor(SettingStructure.customCursor ? 0 : 1);
		
		SettingStructure.DismissObject(gameObject);
	}
	
	/// <summary>
	/// Resets PauseGame's sequence, unlocks UI input and destroys the panel object.
	/// </summary>
	public void DestroyObject(EZAnimation anim) {
		PauseGame.Instance.sequence = 0;
		
		UIManager.instance.UnlockInput();
		
		Destroy(gameObject);
	}

	// Update is called once per frame
	public void Update () {
		switch(sequence) {
		case 0:
			
			//Escape Key Press
			if(Input.GetKeyUp(KeyCode.Escape) && UIManager.instance.blockInput == false) {
				CloseOptions(btnCancel);
				
				sequence = 100;
			}
			//Enter Key Press
			if(Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
				if(UIManager.instance.blockInput == false) {
					CloseOptions(btnOK);
					sequence = 100;
				}
			}
			
			break;
		}
	}
	
	void LateUpdate() {
		if(isFirst == false) {
			// This checks Screen.currentResolution, not the GlobalDefines size. Once the toggle is
			// set to "On", the check fails, so each "Off" state is forced back only once, with a
			// save.
			if(Screen.currentResolution.width <= 1024 || Screen.currentResolution.height <= 800) {
				if(toggleFullScreen.StateName == "Off") {
					Screen.fullScreen = true;
					SettingStructure.fullscreen = true;
					toggleFullScreen.SetToggleState("On");
					if(GlobalDefines.Instance.IsShowNoWindowModeAltEnt == false) {
						GlobalDefines.Instance.IsShowNoWindowModeAltEnt = true;
						PathologicalGames.PoolManager.Pools["PoolObject"].Spawn(spawnNoWindowAlt, new Vector3(0f,0f,-55f), Quaternion.identity);
					}
					SetAspectRatio();
					SettingStructure.Save();
				}			
			}
		}
	}
}
