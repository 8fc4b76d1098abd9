/*
 * Holds display and audio settings in static fields, saves them with ES2 under one tag per value,
 * and manages screen-mode changes. Awake loads the settings; Start waits a second, picks a
 * resolution, then loads language and power-up text. LateUpdate compares Screen.fullScreen with
 * GlobalDefines.WasFullScreen every frame and reapplies a resolution when the mode changes, saving
 * the fullscreen flag. Static helpers animate UI objects in and out while input is locked, create
 * prefabs from Loom worker threads with the Unity calls sent to the main thread, and rescan
 * pathfinding.
 */
using System;
using System.Threading;
using System.Collections;
using UnityEngine;

public class SettingStructure : MonoBehaviour {
	
	/// <summary>
	/// These defaults hold until Load finds a saved file. Every instance shares them, and Save
	/// writes them out.
	/// </summary>
	public static bool customCursor = true;
	public static bool fullscreen = true;
	public static bool keepAspectRatio = true;
	public static float sfxVolume = 0.5f;
	public static float musicVolume = 0.5f;
	public static float environmentVolume = 0.3f;
	public static float voiceVolume = 0.7f;
	
	/// <summary>
	/// Rebuilt from GlobalSettings.FILE_LOCATION on every Save and Load call.
	/// </summary>
	protected static string path = string.Empty;
	protected static string fileName = @"settings.dat";
	/// <summary>
	/// An int, so resuming from a pause can only restore a time scale of 0 or 1.
	/// </summary>
	protected static int previousTimeScale = 1;
	
	public static AudioSource btnGlobal;
	protected GameObject[] screenObj;
	protected Resolution currentRes;
	
	/// <summary>
	/// Load runs before the AudioSource lookup so the button sound gets the saved sfxVolume, not
	/// the 0.5 default.
	/// </summary>
	void Awake () {
		Load ();
		btnGlobal = GetComponentInChildren<AudioSource>();
		if(btnGlobal) {
			btnGlobal.volume = sfxVolume;	
		}
	}
	
	void Start () {
		Application.runInBackground = false;
		
		StartCoroutine(WaitFPSChecked ());
	}
	
	/// <summary>
	/// Sets currentRes, which SetAspectRatio reads, before calling it. A portrait display is put in
	/// a 4:3 window: 1080x1920 gives 1024x768, and any width of 800 or less gives 640x480. A
	/// landscape display goes fullscreen only when the saved flag is set.
	/// </summary>
	IEnumerator WaitFPSChecked() {
		yield return new WaitForSeconds(1f);
			Resolution res = Screen.currentResolution;
		currentRes = res;
		if(res.height > res.width) {
			if(res.width > 1024) {
				Screen.SetResolution (1024, 768, false);
			} else if(res.width > 800) {
				Screen.SetResolution (800, 600, false);
			} else if(res.width > 640) {
				Screen.SetResolution (640, 480, false);
			} else {
				Screen.SetResolution (640, 480, false);
			}
		} else if(fullscreen) {
				Screen.fullScreen = true;
				SetAspectRatio();
		}
		// Brings the flag LateUpdate compares against into line with the current mode, so a change
		// made here does not set off LateUpdate's toggle branch.
		GlobalDefines.Instance.WasFullScreen =  Screen.fullScreen;
				
		TextManager.LoadLanguage(@"EN");
		// TextPowerUp.Instance is assigned only in TextPowerUp.Start, and this coroutine uses it
		// after a further 0.2 seconds.
		StartCoroutine(LoadPowerUpData ());
	}
	
	protected IEnumerator LoadPowerUpData() {
		yield return new WaitForSeconds(0.2f);
		TextPowerUp.Instance.LoadPowerUpNow ("PowerUp");
	}
	
	public static void EnableInput(EZAnimation anim) {
		UIManager.instance.UnlockInput ();
	}
	
	/// <summary>
	/// Locks input, scales the object between 1.2 and 1 over 0.2 seconds, and fades every child
	/// sprite and text up from zero alpha in the same time. Only the scale animation has a
	/// callback, so EnableInput unlocks input when the scale ends. Sprites whose name contains
	/// BlendTexture fade only to half alpha.
	/// </summary>
	public static void BringInObject(GameObject objGO) {
		UIManager.instance.LockInput();		
		AnimateScale.Do(objGO, EZAnimation.ANIM_MODE.By, new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1f, 1f, 1f), EZAnimation.linear, 0.2f, 0.0f, null, EnableInput);
		
		foreach(exSprite sprite in objGO.GetComponentsInChildren<exSprite>()) {
			FadeSpriteEx2d.Do(sprite, Ex2dAnimation.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), Ex2dAnimation.linear, 0.2f, 0f, null, null);
		}
		
		foreach(SpriteRoot sprite in objGO.GetComponentsInChildren<SpriteRoot>()) {
			FadeSprite.Do(sprite, EZAnimation.ANIM_MODE.By, new Color(1f, 1f, 1f, 0f), sprite.name.Contains("BlendTexture")?new Color(1f, 1f, 1f, 0.5f):new Color(1f, 1f, 1f, 1f), EZAnimation.linear, 0.2f, 0f, null, null);
		}
		
		foreach(SpriteText text in objGO.GetComponentsInChildren<SpriteText>()) {
			FadeTextAlpha.Do (text, EZAnimation.ANIM_MODE.By, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), EZAnimation.linear, 0.2f, 0f, null, null);
		}
	}
	
	public static void BringInObjectWithoutFadeIn(GameObject objGO) {
		UIManager.instance.LockInput();		
		AnimateScale.Do(objGO, EZAnimation.ANIM_MODE.By, new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1f, 1f, 1f), EZAnimation.linear, 0.2f, 0.0f, null, EnableInput);
	}
	
	/// <summary>
	/// Locks input, scales the object from 1 toward 1.2, and fades all children to zero alpha over
	/// 0.2 seconds. DestroyObject runs when the scale ends.
	/// </summary>
	public static void DismissObject(GameObject objGO) {
		UIManager.instance.LockInput();		
		AnimateScale.Do(objGO, EZAnimation.ANIM_MODE.By, new Vector3(1f, 1f, 1f), new Vector3(1.2f, 1.2f, 1.2f), EZAnimation.linear, 0.2f, 0.0f, null, DestroyObject);
		
		foreach(exSprite sprite in objGO.GetComponentsInChildren<exSprite>()) {
			FadeSpriteEx2d.Do(sprite, Ex2dAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), Ex2dAnimation.linear, 0.2f, 0f, null, null);
		}
		
		foreach(SpriteRoot sprite in objGO.GetComponentsInChildren<SpriteRoot>()) {
			FadeSprite.Do(sprite, EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), EZAnimation.linear, 0.2f, 0f, null, null);
		}
		
		foreach(SpriteText text in objGO.GetComponentsInChildren<SpriteText>()) {
			FadeTextAlpha.Do (text, EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), EZAnimation.linear, 0.2f, 0f, null, null);
		}
	}
	
	/// <summary>
	/// Without the fades, children keep their colors until DestroyObject resets them.
	/// </summary>
	public static void DismissObjectWithoutFadeOut(GameObject objGO) {
		UIManager.instance.LockInput();		
		AnimateScale.Do(objGO, EZAnimation.ANIM_MODE.By, new Vector3(1f, 1f, 1f), new Vector3(1.2f, 1.2f, 1.2f), EZAnimation.linear, 0.2f, 0.0f, null, DestroyObject);
	}
	
	/// <summary>
	/// Unlocks input, then puts every child back to full alpha (half for BlendTexture sprites)
	/// before returning the object to the PoolObject pool, so a later spawn from the pool does not
	/// come back transparent. A name containing NoSoundCard also loads the ASplashScreen scene.
	/// </summary>
	private static void DestroyObject(EZAnimation anim) {
		UIManager.instance.UnlockInput();		
		GameObject objGO = anim.GetSubject() as GameObject;
		if(objGO != null) {
			foreach(exSprite sprite in objGO.GetComponentsInChildren<exSprite>()) {
				// A duration of zero applies the opaque color at once.
				FadeSpriteEx2d.Do(sprite, Ex2dAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 1f), Ex2dAnimation.linear, 0f, 0f, null, null);
			}
			
			foreach(SpriteRoot sprite in objGO.GetComponentsInChildren<SpriteRoot>()) {
				if(!sprite.name.Contains("BlendTexture"))
					sprite.SetColor(new Color(1f, 1f, 1f, 1f));	
				else
					sprite.SetColor(new Color(1f, 1f, 1f, 0.5f));
			}
			
			foreach(SpriteText text in objGO.GetComponentsInChildren<SpriteText>()) {
				text.SetColor (new Color(1f, 1f, 1f, 1f));
			}
			if(objGO.name.Contains("NoSoundCard")) {
				Application.LoadLevel("ASplashScreen");
			}
			
			PathologicalGames.PoolManager.Pools["PoolObject"].Despawn(objGO.transform);
		}
	}
	
	/// <summary>
	/// Writes all seven settings into the same file, each under its own tag with
	/// GlobalSettings.TAG_TO_ENCRYPT added to the query string.
	/// </summary>
	public static void Save () {
		path = GlobalSettings.Instance.FILE_LOCATION + "/" + fileName;
		ES2.Save (customCursor, path + @"?tag=customCursor" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
		ES2.Save (fullscreen, path + @"?tag=fullscreen" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
		ES2.Save (keepAspectRatio, path + @"?tag=keepAspectRatio" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
		ES2.Save (sfxVolume, path + @"?tag=sfxVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
		ES2.Save (musicVolume, path + @"?tag=musicVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
		ES2.Save (environmentVolume, path + @"?tag=environmentVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
		ES2.Save (voiceVolume, path + @"?tag=voiceVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
	}
	
	public static void Load () {
		path = GlobalSettings.Instance.FILE_LOCATION + "/" + fileName;
		
		try {
			// Only the customCursor tag is checked, and the other six tags are then read without
			// their own check.
			if(ES2.Exists(path + @"?tag=customCursor" + GlobalSettings.Instance.TAG_TO_ENCRYPT)) {
				customCursor = ES2.Load<bool>(path + @"?tag=customCursor" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
				fullscreen = ES2.Load<bool>(path + @"?tag=fullscreen" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
				keepAspectRatio = ES2.Load<bool>(path + @"?tag=keepAspectRatio" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
				sfxVolume = ES2.Load<float>(path + @"?tag=sfxVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
				musicVolume = ES2.Load<float>(path + @"?tag=musicVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
				environmentVolume = ES2.Load<float>(path + @"?tag=environmentVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
				voiceVolume = ES2.Load<float>(path + @"?tag=voiceVolume" + GlobalSettings.Instance.TAG_TO_ENCRYPT);
			}
		} catch(Exception err) {
			// Values read before the exception keep their loaded values. The file is deleted and
			// written again from the current statics.
			print (err.ToString());
			ES2.Delete (path);
			Save ();
		}
	}
	
	/// <summary>
	/// Packs the arguments into a struct, which is boxed as object for the Loom thread entry point.
	/// </summary>
	public static void InstantiateOnAnotherThreadCoroutine ( string pathName, string name, Vector3 pos, Transform parent )
	{
		ObjectInstantiateParam obj = new ObjectInstantiateParam();
		obj.pathName = pathName;
		obj.name = name;
		obj.pos = pos;
		obj.parent = parent;
		
		Loom.StartSingleThread(OnAnotherThreadCoroutine, obj, System.Threading.ThreadPriority.Normal, true);
	}

	/// <summary>
	/// Runs on the worker thread. It sends Resources.Load and Instantiate to the main thread, then
	/// the naming and parenting.
	/// </summary>
	static void OnAnotherThreadCoroutine(object obj) {
		ObjectInstantiateParam objParam = (ObjectInstantiateParam)obj;
		GameObject objInstantiate = Loom.DispatchToMainThreadReturn(ThreadSafeInstantiate, obj, true) as GameObject;
		Loom.DispatchToMainThread(() => {
			SetStatusInstantiateObj(objInstantiate, objParam);
		}, true);
	}

	static object ThreadSafeInstantiate(object obj) {
		ObjectInstantiateParam objParam = (ObjectInstantiateParam)obj;
		return GameObject.Instantiate(Resources.Load(objParam.pathName), objParam.pos, Quaternion.identity) as GameObject;
	}
	
	/// <summary>
	/// Because the parent is set before localPosition, pos becomes an offset from the parent: pos
	/// (0, 1, 0) under an unrotated, unscaled parent at (5, 0, 0) ends at world (5, 1, 0).
	/// </summary>
	static void SetStatusInstantiateObj (GameObject obj, ObjectInstantiateParam objParam) {
		obj.name = objParam.name;
		obj.transform.parent = objParam.parent;
		obj.transform.localPosition = objParam.pos;
	}
	
	public struct ObjectInstantiateParam
	{
		public string pathName;
		public string name;
		public Vector3 pos;
		public Transform parent;
	}
	
	public static void RefreshAllPath () {
  		Loom.StartSingleThread(OnRefreshPathAnotherThreadCoroutine, System.Threading.ThreadPriority.Normal, true);
	}
	
	static void OnRefreshPathAnotherThreadCoroutine() {
		Loom.DispatchToMainThread(() => {
			AstarPath.active.Scan ();
		}, true);
	}
	
	/// <summary>
	/// If the game was already stopped when paused, previousTimeScale records 0, so resuming keeps
	/// it stopped; otherwise resuming restores 1. On resume the three animator time scales are set
	/// to 1 and previousTimeScale goes back to 1.
	/// </summary>
	protected void OnApplicationPause (bool isPaused) {
		if(isPaused) {
			if(Time.timeScale <= 0) {
				previousTimeScale = 0;
			}
			Time.timeScale = 0;
			EZAnimator.timeScale = Time.timeScale;
			Ex2dAnimator.timeScale = Time.timeScale;
			SpriteAnimationPump.timeScale = Time.timeScale;
		} else {
			Time.timeScale = previousTimeScale;
			previousTimeScale = 1;
			EZAnimator.timeScale = 1f;
			Ex2dAnimator.timeScale = 1f;
			SpriteAnimationPump.timeScale = 1f;
		}
	}

	protected void SetAspectRatioAndroid () {
		Module.setFullScreen(keepAspectRatio);
	}
	
	/// <summary>
	/// At low frame rate only the current resolution's shape is tested. 1920x1080 passes 1920%16
	/// and 1080%9 and becomes 1600x900. 1920x1200 fails 1200%9 (remainder 3) but passes 1200%10 and
	/// becomes 1360x768. At high frame rate outside the editor, Screen.resolutions is scanned from
	/// its last entry for the first mode whose width is a multiple of 16 and that is at least
	/// 1024x768; 1366x768 is skipped because 1366%16 is 6. Every path sets fullscreen, saves and
	/// refreshes.
	/// </summary>
	protected void SetAspectRatio () {
		if(!GlobalDefines.Instance.IsHighFramePerSeconds) {
			if(currentRes.width%16 == 0 && currentRes.height%9 == 0) {
				Screen.SetResolution (1600, 900, true);
				print ("Low FPS Detected, Set Screen to 1600 900");
			} else if(currentRes.width%16 == 0 && currentRes.height%10 == 0) {
				Screen.SetResolution (1360, 768, true);
				print ("Low FPS Detected, Set Screen to 1360 768");
			}
		} else {
			if(GlobalDefines.Instance.GameStatus != GameStatus.Editor) {
				Resolution[] resoData = Screen.resolutions;
				for(int i = resoData.Length - 1; i > -1; i--) {
					if(resoData[i].width%16 == 0 && resoData[i].width >= 1024 && resoData[i].height >= 768) { // Skip lower resolution than 1024x768
						Screen.SetResolution (resoData[i].width, resoData[i].height, true);
						print ("High FPS Detected, Set Screen to " + resoData[i].width + " " + resoData[i].height);	
						SettingStructure.fullscreen = true;
						SettingStructure.Save ();
						RefreshInterface();
						return;
					}
				}
			}
		}
		
		SettingStructure.fullscreen = true;
		SettingStructure.Save ();
		RefreshInterface();
		return;
	}
	
	/// <summary>
	/// Started by name. After 0.2 seconds WaitForRefresh calls DoMirror on the EZScreenPlacement of
	/// each object tagged UI Screen, so each such object needs that component.
	/// </summary>
	protected void RefreshInterface() {
		StartCoroutine ("WaitForRefresh");
	}
	
	protected IEnumerator WaitForRefresh() {
		yield return new WaitForSeconds(0.2f);
		screenObj = GameObject.FindGameObjectsWithTag ("UI Screen");
		foreach(GameObject screen in screenObj) {
			screen.GetComponent<EZScreenPlacement>().DoMirror ();
		}	
	}

	public static void SetCurrentCursor(int idx) {
	}
	
	/// <summary>
	/// The first two branches fire only when Screen.fullScreen differs from the recorded flag, and
	/// they update the flag, so each runs once per change. A portrait display is always forced into
	/// a 4:3 window with fullscreen saved as false. Going fullscreen on landscape applies
	/// SetAspectRatio. Leaving it sets 1360x768 windowed, or 1024x768 in the editor.
	/// </summary>
	protected void LateUpdate () {
		if( !GlobalDefines.Instance.WasFullScreen && Screen.fullScreen) {
			Resolution currentResolution = Screen.currentResolution;
			if(currentResolution.height > currentResolution.width) {
				if(currentResolution.width > 1024) {
					Screen.SetResolution (1024, 768, false);
				} else if(currentResolution.width > 800) {
					Screen.SetResolution (800, 600, false);
				} else if(currentResolution.width > 640) {
					Screen.SetResolution (640, 480, false);
				} else {
					Screen.SetResolution (640, 480, false);
				}
				fullscreen = false;
				SettingStructure.Save ();
			} else {
				SetAspectRatio();
			}
			if(Options.Instance) {
				Options.Instance.ToogleFullScreen ("On");
			}
			GlobalDefines.Instance.WasFullScreen = Screen.fullScreen;
		} else if(GlobalDefines.Instance.WasFullScreen && !Screen.fullScreen) {
			Resolution currentResolution = Screen.currentResolution;
			if(currentResolution.height > currentResolution.width) {
				if(currentResolution.width > 1024) {
					Screen.SetResolution (1024, 768, false);
				} else if(currentResolution.width > 800) {
					Screen.SetResolution (800, 600, false);
				} else if(currentResolution.width > 640) {
					Screen.SetResolution (640, 480, false);
				} else {
					Screen.SetResolution (640, 480, false);
				}
				fullscreen = false;
				SettingStructure.Save ();
			} else {
				if(GlobalDefines.Instance.GameStatus != GameStatus.Editor) {
					Screen.SetResolution (1360, 768, false);
				} else {
					Screen.SetResolution (1024, 768, false);
				}
				fullscreen = false;
				SettingStructure.Save ();
				RefreshInterface();
			}
			if(Options.Instance) {
				Options.Instance.ToogleFullScreen ("Off");
			}
			GlobalDefines.Instance.WasFullScreen = Screen.fullScreen;
		}
		
		// Unless the screen is wider than 1024 and taller than 800, fullscreen is forced back on
		// and saved: 1024x768 fails the width test, so it stays fullscreen.
		if(GlobalDefines.Instance.ScreenWidth > 1024 && GlobalDefines.Instance.ScreenHeight > 800) {
			return;
		} else {
			if(Screen.fullScreen) {
			} else {
				Screen.fullScreen = true;
				fullscreen = true;
				SettingStructure.Save ();
				RefreshInterface();
			}
			return;
		}
	}
}
