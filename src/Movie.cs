/*
 * Intro scene that plays a clip under a fade from black, then hands off to the Loading scene with
 * MainMenu as the target. LateUpdate runs a small state machine. In state 100 it waits for a click
 * or for the clip to end. State 150 starts a fade back to black, whose callback stops the clip and
 * moves to 200. State 200 destroys the movie, shows a random loading image and a splash, and loads
 * the Loading scene once the splash fade ends.
 */
using UnityEngine;
using System.Collections;

public class Movie : MonoBehaviour {
	public PlayMovie playMovie;
	protected UIButton blackTex;
	public AudioSource movieVolume;
	
	protected int sequence;
	protected float numFadingTime = 2f;
	// Use this for initialization
	void Start () {
		// Find matches by name, so the scene must contain an object called BlackTexture that
		// carries a UIButton.
		blackTex = GameObject.Find("BlackTexture").GetComponent<UIButton>();
		movieVolume.volume = SettingStructure.musicVolume;
		
		playMovie.movieName = "developer";
		playMovie.Play();
		
		// Fades the black overlay out over 1 second; state 100, which accepts skipping, begins
		// only when this fade finishes.
		FadeSpriteAlpha.Do(blackTex, EZAnimation.ANIM_MODE.By, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0, null, FinishedBlackFadeOut);
	}
	
	void FinishedBlackFadeOut(EZAnimation anim) {
		sequence = 100;
	}

	void FinishedBlackFadeIn(EZAnimation anim) {
		playMovie.mTex.Stop();
		sequence = 200;
	}
	
	IEnumerator WaitAWhileForMobile() {
		yield return new WaitForSeconds(2f);
		sequence = 200;
	}
	
	void SetAspectRatio() {
		if(Screen.fullScreen) {
			if(SettingStructure.keepAspectRatio) {
				Resolution[] resolutions = Screen.resolutions;
				
				// Walk the resolution list from the end and take the first entry whose width is
				// divisible by 16 and height by 10, at least 1024x768; 1920x1200 qualifies, for
				// example. If none qualifies, or if keepAspectRatio is off, fall back to 1024x768
				// and clear keepAspectRatio.
				for(int i = resolutions.Length-1; i > -1; i--) {
					if(resolutions[i].width % 16 == 0 &&
						resolutions[i].height % 10 == 0 &&
						resolutions[i].width >= 1024 &&
						resolutions[i].height >= 768) {
						Screen.SetResolution(resolutions[i].width, resolutions[i].height, true);
						
						SettingStructure.keepAspectRatio = true;
						SettingStructure.fullscreen = true;
						return;
					}
				}
				
				Screen.SetResolution(1024, 768, true);
				SettingStructure.keepAspectRatio = false;
				SettingStructure.fullscreen = true;
			}
			else {
				Screen.SetResolution(1024, 768, true);
				SettingStructure.keepAspectRatio = false;
				SettingStructure.fullscreen = true;
			}
		}
	}	

	void LateUpdate() {
		switch(sequence) {
		case 0 :
			
			break;
		case 100 :	//KEY DETECTION
			break;
		case 150 :
			FadeSpriteAlpha.Do(blackTex, EZAnimation.ANIM_MODE.By, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0, null, FinishedBlackFadeIn);
			sequence = 180;
			break;
		case 180 :
			
			break;
		case 200 :
			playMovie.DestroyMovie();
			
			exSprite loadingSprite = GameObject.FindGameObjectWithTag("Respawn").GetComponent<exSprite>();
			// Integer Random.Range excludes its upper bound, so the index runs from 1 to 10.
			GlobalDefines.Instance.IdxImageLoading = Random.Range(1, 11);
			
			loadingSprite.renderer.material.mainTexture = Resources.Load("Loading/image" + GlobalDefines.Instance.IdxImageLoading) as Texture;	
			FadeSpriteEx2d.Do(loadingSprite, Ex2dAnimation.ANIM_MODE.To, new Color(1, 1, 1, 1), new Ex2dAnimation.Interpolator(Ex2dAnimation.linear), 0.5f, 0, null, null);
			
			exSprite spriteSplash = GameObject.FindGameObjectWithTag("Finish").GetComponent<exSprite>();
			spriteSplash.GetComponent<BoxCollider>().enabled = true;
			FadeSpriteEx2d.Do(spriteSplash, Ex2dAnimation.ANIM_MODE.To, new Color(1, 1, 1, 1), new Ex2dAnimation.Interpolator(Ex2dAnimation.linear), 0.5f, 0, null, LoadLevel);
			sequence = 300;
			break;
		}
		
		// A click while time is running skips ahead: to the black fade if a clip exists, otherwise
		// straight to teardown. Without a click, a clip that is ready but no longer playing also
		// starts the fade.
		if(sequence == 100) {
			if(Input.GetMouseButtonDown(0)) {
				if(Time.timeScale > 0) {
					if(playMovie.mTex != null) {
						sequence = 150;
					}
					else {
						sequence = 200;
					}
				}
			}
			else {
				if(playMovie.mTex != null) {
					if(playMovie.mTex.isReadyToPlay && Time.timeScale > 0 && !playMovie.mTex.isPlaying) {
						sequence = 150;
					}
				}
				else {
					sequence = 200;
				}
			}
		}
	}

	void LoadLevel(Ex2dAnimation anim) {
		// The target is set before the load, so the Loading scene reads MainMenu as the level to
		// load.
		GlobalDefines.Instance.LevelToLoad = "MainMenu";
		Application.LoadLevel("Loading");
	}
	
	void OnApplicationQuit() {
	}
}
