/*
 * Sets up the main menu scene. It wires the menu buttons, loads profile and save data, animates
 * the title, and opens pooled popups for a new profile, an unsupported screen, options, exit,
 * level choice, player change and extras. Play either opens the level chooser or resumes a saved
 * game. Resuming, like any call to FadeInBlackTexture, fades two tagged sprites in and, when the
 * fade ends, loads the Loading scene with GlobalDefines.LevelToLoad set to WorldMap or Movie.
 * Start sets the instance, so Instance is null before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class MainMenu : MonoBehaviour {

	public Transform spawnNewUserProfile;
	public Transform spawnNoSupported;
	public Transform spawnExit;
	public Transform spawnOptions;
	public Transform spawnChooseGameLevel;
	public Transform spawnChangePlayer;
	public Transform spawnExtra;

	public GameObject defaultHolder;
	public GameObject interfaceHolder;
	public SpriteText userNameText;
	public UIButton title;
	public GameObject demoSprite;
	
	protected UIButton playButton;
	protected UIButton optionsButton;
	protected UIButton exitButton;
	protected UIButton achievementButton;
	protected UIButton changePlayerButton;
	
  protected static MainMenu instance = null;
  public static MainMenu Instance {
    get {
      return instance;
    }
  }
  
	protected float numFadingTime = 2.0f;
	
  void Awake()
  {
	  AudioMaxi.PlayBGM("BGM1");
  }

	// Use this for initialization
	void Start () {
		// A value of -1 lets the platform use its default frame rate.
		Application.targetFrameRate = -1;
		
		instance = this;
		
		if (GlobalDefines.Instance.GameStatus != GameStatus.Demo)
		{
			if(demoSprite)
				demoSprite.gameObject.SetActive(false);
		}
		
    // SettingStructure is created only when no object tagged GameController is found.
    if(GameObject.FindGameObjectWithTag("GameController") == null)
    	SettingStructure.InstantiateOnAnotherThreadCoroutine("SettingStructure", "SettingStructure", Vector3.zero, null);

		
		// Buttons are looked up by exact scene name; if an object is renamed, Find returns null
		// and the GetComponent call throws.
		playButton = GameObject.Find("Play_Button_MainMenu").GetComponent<UIButton>();
		optionsButton = GameObject.Find("Options_Button_MainMenu").GetComponent<UIButton>();
		exitButton = GameObject.Find("Exit_Button_MainMenu").GetComponent<UIButton>();
		achievementButton = GameObject.Find("Achievement_Button_MainMenu").GetComponent<UIButton>();
		changePlayerButton = GameObject.Find("ChangePlayer_Button").GetComponent<UIButton>();

		playButton.soundOnClick = SettingStructure.btnGlobal;
		playButton.soundOnOver = SettingStructure.btnGlobal;
		optionsButton.soundOnClick = SettingStructure.btnGlobal;
		optionsButton.soundOnOver = SettingStructure.btnGlobal;
		exitButton.soundOnClick = SettingStructure.btnGlobal;
		exitButton.soundOnOver = SettingStructure.btnGlobal;
		achievementButton.soundOnClick = SettingStructure.btnGlobal;
		achievementButton.soundOnOver = SettingStructure.btnGlobal;
		changePlayerButton.soundOnClick = SettingStructure.btnGlobal;
		changePlayerButton.soundOnOver = SettingStructure.btnGlobal;
		
		if(GlobalDefines.Instance.PreviousGameStatus == GameStatus.Demo)
		{
			achievementButton.controlIsEnabled = false;
		}
		
		Resolution res = Screen.currentResolution;
		// Only a portrait screen under 640 pixels wide shows the unsupported notice, and the menu
		// still finishes setting up behind it.
		if(res.height > res.width && res.width < 640) {
			PoolManager.Pools["PoolObject"].Spawn(spawnNoSupported, new Vector3(0,0,-50), Quaternion.identity);
		}
		
		playButton.SetValueChangedDelegate(CheckPlayer);
		optionsButton.SetValueChangedDelegate(ClickOptions);
		exitButton.SetValueChangedDelegate(ClickExit);
		changePlayerButton.SetValueChangedDelegate(ClickChangePlayer);
		achievementButton.SetValueChangedDelegate(ClickAchievement);
		ProfileStructure.Load();
		SaveStructure.Load();
		// A stored last id plus at least one saved name shows that player; otherwise the
		// new-profile popup opens.
		if(ProfileStructure.numLastId > -1 && ProfileStructure.playerName.Count > 0)
		{
			userNameText.Text = ProfileStructure.playerName[ProfileStructure.numLastId];
		}
		else
		{
			PoolManager.Pools["PoolObject"].Spawn(spawnNewUserProfile, new Vector3(0,0,-50), Quaternion.identity);
		}
		
		// Duration 0 with a 1.2 s delay: after the delay the title jumps to a tenth of its height,
		// for example from y 200 to y 20. The scale animation, also delayed 1.2 s, shrinks the
		// title from 1.5 to 1 with an elastic ease over 1 s.
		AnimatePosition.Do(title.gameObject,
                           EZAnimation.ANIM_MODE.To,
                           new Vector3(title.transform.localPosition.x,
                                       title.transform.localPosition.y/10f,
                                       title.transform.localPosition.z), 
                           new EZAnimation.Interpolator(EZAnimation.linear),
                           0f,
                           1.2f,
                           null,
                           null);
		
		AnimateScale.Do(title.gameObject,
                         EZAnimation.ANIM_MODE.By,
                         new Vector3(1.5f, 1.5f, 1),
                         new Vector3(1, 1, 1),
                         new EZAnimation.Interpolator(EZAnimation.elasticOut),
                         1f,
                         1.2f,
                         null,
                         null);
		
		StartCoroutine("CallNextEffect");
		
		AudioMaxi.PlayAmbience("ambience_desert");
	}
	
	IEnumerator CallNextEffect()
	{
		// Runs 0.3 s after the title animations begin.
		yield return new WaitForSeconds(1.5f);
		
		Crash.Do(defaultHolder.gameObject, new Vector3(-5f, 0f, 0f), 0.5f, 0f, null, null);
	}
	
	void ClickChangePlayer(IUIObject obj)
	{
		PoolManager.Pools["PoolObject"].Spawn(spawnChangePlayer, new Vector3(0,0,-50), Quaternion.identity);
	}
	
	void ClickAchievement(IUIObject obj)
	{
		PoolManager.Pools["PoolObject"].Spawn(spawnExtra, new Vector3(0,-1000,-50), Quaternion.identity);
	}
	
	public void FadeInBlackTexture ()
	{
		FadeInBlackTexture(false);
	}
	
	public void FadeInBlackTexture (bool enterMovie)
	{
		exSprite sprBlackTexture = GameObject.FindGameObjectWithTag("Respawn").GetComponent<exSprite>();
		
		// Random.Range with integer arguments excludes the maximum, so this picks image1 to
		// image10 from Resources/Loading.
		GlobalDefines.Instance.IdxImageLoading = Random.Range(1,11);
		
		sprBlackTexture.renderer.material.mainTexture = Resources.Load("Loading/image"+GlobalDefines.Instance.IdxImageLoading) as Texture;
		
		FadeSpriteEx2d.Do(sprBlackTexture,
                          Ex2dAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new Ex2dAnimation.Interpolator(Ex2dAnimation.linear),
                          0.5f,
                          0.0f,
                          null, null);            
		
		
		exSprite sprBlackTexture2 = GameObject.FindGameObjectWithTag("Finish").GetComponent<exSprite>();
		// The Finish-tagged sprite's collider is enabled before the sprite fades in, and its
		// fade's completion callback picks the next scene.
		sprBlackTexture2.GetComponent<BoxCollider>().enabled = true;
		if(enterMovie)
		{
			FadeSpriteEx2d.Do(sprBlackTexture2,
                          Ex2dAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new Ex2dAnimation.Interpolator(Ex2dAnimation.linear),
                          0.5f,
                          0.0f,
                          null,
                          LoadMovieLevel);
		}
		else
		{
			FadeSpriteEx2d.Do(sprBlackTexture2,
                          Ex2dAnimation.ANIM_MODE.To,
                          new Color(1f,1f,1f,1f),
                          new Ex2dAnimation.Interpolator(Ex2dAnimation.linear),
                          0.5f,
                          0.0f,
                          null,
                          LoadLevel);
		}
	}
	
	void CheckPlayer(IUIObject obj)
	{		
		// The save fields are reset to fresh-game values before SaveStructure.Load, so any field
		// the load does not set keeps them. If levelNow is still 0 afterwards, the level chooser
		// opens; any other value resumes that level and game level.
		GlobalDefines.Instance.NowLevel = 0;
		SaveStructure.gameLevel = 0;
		SaveStructure.levelNow = 0;
		for(int a=0; a < SaveStructure.levelStatuses.Length; a++)
			SaveStructure.levelStatuses[a] = LevelStatus.Present;
		SaveStructure.openedLevel = GlobalDefines.Instance.NowLevel;
		SaveStructure.skipTutorial = false;
		GlobalDefines.Instance.SkipTutorial = false;
		SaveStructure.Load();
		
		if(SaveStructure.levelNow == 0)
		{
			ShowGameLevel();
		}
		else
		{
			GlobalDefines.Instance.NowLevel = SaveStructure.levelNow;
			GlobalDefines.Instance.GameLevel = (GameLevel) SaveStructure.gameLevel;
		
			FadeInBlackTexture();
		}
	}
	
	void ShowGameLevel ()
	{	
		PoolManager.Pools["PoolObject"].Spawn(spawnChooseGameLevel, new Vector3(0,0,-50), Quaternion.identity);
	}
	
	void ClickOptions (IUIObject obj)
	{	
		GlobalDefines.Instance.OptionMode = OptionMode.MainMenu;
		
		PoolManager.Pools["PoolObject"].Spawn(spawnOptions, new Vector3(0,0,-50), Quaternion.identity);
	}
	
	void ClickExit (IUIObject obj)
	{
		PoolManager.Pools["PoolObject"].Spawn(spawnExit, new Vector3(0,0,-50), Quaternion.identity);
	}
	
	void LoadLevel(Ex2dAnimation anim)
	{
		// LevelToLoad is set before the Loading scene loads, so the value is in place when that
		// scene starts.
		GlobalDefines.Instance.LevelToLoad = "WorldMap";
		Application.LoadLevel("Loading");
	}
	
	void LoadMovieLevel(Ex2dAnimation anim)
	{
		GlobalDefines.Instance.LevelToLoad = "Movie";
		Application.LoadLevel("Loading");
	}
}
