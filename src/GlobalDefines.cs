/*
 * Holds process-wide game settings and flags as a plain, non-MonoBehaviour singleton exposed
 * through properties. Most properties only read or write a backing field. The constructor records
 * the first instance and the display resolution. Instance returns that object, or constructs one
 * when none exists. A few getters do real work: CheatInsert picks a key per platform, and
 * CheatMode may consult and clear registry values through the Utility2 registry helper.
 */
using UnityEngine;

public class GlobalDefines
{
	protected bool clickToEditor = false;
	
	protected bool isHighFramePerSeconds = false;

	protected GameStatus gameStatus = GameStatus.Full;
	protected GameStatus previousGameStatus;
	protected bool gameIsRelease = true;
	protected OptionMode optionMode;
	protected GameLevel gameLevel = GameLevel.Time;
	protected string gameLang = "EN";
	/// <summary>
	/// A field initializer, so it records the fullscreen state at the moment the object is
	/// constructed.
	/// </summary>
	protected bool wasFullScreen = Screen.fullScreen;
	
	protected static GlobalDefines instance;
	/// <summary>
	/// The fixed design resolution, exposed as DefaultResWidth and DefaultResHeight.
	/// </summary>
	protected static int gameWidth = 1424;
	protected static int gameHeight = 768;
	protected int isFullScreen = 0;
	protected KeyCode cheatInsert = KeyCode.Insert;
	protected bool cheatMode = false;
	protected bool cheatActivated = false;
	protected bool defaultAspectRatio = true;
	protected bool alreadyShowNoSupportFullScreen = false;
	protected bool isShowNoWindowModeAltEnt = false;
	protected bool fileCorrupted = false;
	
	protected bool isNoWindowMode = false;
	protected int screenWidth;
	protected int screenHeight;
	protected string surveyPath="";
	
	protected EditorMode editorMode;
	protected bool skipTutorial = false;
	protected bool showEndOfDemo = false;
	
	protected int nowLevel = 1;
	protected int foodValue = 1;
	protected int woodValue = 1;
	protected int goldValue = 1;
	protected int haveWorker = 1;
	protected int haveWizard = 1;
	protected int maxPlayer = 8;
	
	protected string levelToLoad = "";
	protected int idxImageLoading = 1;

	//Default constructor
	public GlobalDefines(){
		// A second construction logs an error and returns early, without replacing instance. Field
		// initializers have still run, but that object's screen size stays 0.
		if(instance!=null)
		{
			Debug.LogError("Cannot have two instances of singleton. Self destruction in 3...");
			return;
		}
		// currentResolution is the display's resolution, not the window size.
		screenWidth = Screen.currentResolution.width;
		screenHeight = Screen.currentResolution.height;
		
		instance = this;
		// previousGameStatus starts equal to gameStatus (Full). No member of this class assigns it
		// later, and the GameStatus setter leaves it unchanged.
		previousGameStatus = gameStatus;
	}
	
	private void OnDestroy(){
		instance = null;
	}
	
	
	public static GlobalDefines Instance
	{
		get
		{
			if(instance == null)
			{
				// The constructor stores itself in instance, so later reads return this same
				// object.
				return new GlobalDefines();
			}
			else
			{
				return instance;
			}
		}
	}
	
	public bool DefaultAspectRatio
	{
		get
		{
			return defaultAspectRatio;
		}
		set
		{
			defaultAspectRatio = value;
		}
	}
	
	public int ScreenWidth
	{
		get
		{
			return screenWidth;
		}
	}
	
	public int ScreenHeight
	{
		get
		{
			return screenHeight;
		}
	}
	
	public KeyCode CheatInsert
	{
		get
		{
			// Recomputed on every read: the macOS player uses F12 and every other platform uses
			// Insert.
			if(UnityEngine.Application.platform == RuntimePlatform.OSXPlayer)
			{
				cheatInsert = KeyCode.F12;
			}
			else
			{
				cheatInsert = KeyCode.Insert;
			}
			
			return cheatInsert;
		}
	}

	public int DefaultResHeight
	{
		get
		{
			return gameHeight;
		}
	}

	public int DefaultResWidth
	{
		get
		{
			return gameWidth;
		}
	}
	
	public bool IsNoWindowMode
	{
		get
		{
			return isNoWindowMode;
		}
		set
		{
			isNoWindowMode = value;
		}
	}
	
	public string SurveyPath
	{
		get
		{
			return surveyPath;
		}
		set
		{
			surveyPath = value;
		}
	}
	
	public bool GameIsRelease
	{
		get
		{
			return gameIsRelease;
		}
	}
	
	public bool ClickToEditor
	{
		get
		{
			return clickToEditor;
		}
		set
		{
			clickToEditor = value;
		}
	}
	
	public EditorMode EditorMode
	{
		get
		{
			return editorMode;
		}
		set
		{
			editorMode = value;	
		}
	}
	
	public GameStatus GameStatus
	{
		get
		{
			return gameStatus;
		}
		set
		{
			gameStatus = value;
		}
	}
	
	public GameStatus PreviousGameStatus
	{
		get
		{
			return previousGameStatus;
		}
	}
	
	public OptionMode OptionMode
	{
		get
		{
			return optionMode;
		}
		set
		{
			optionMode = value;
		}
	}
	
	public GameLevel GameLevel
	{
		get
		{
			return gameLevel;
		}
		set
		{
			gameLevel = value;
		}
	}
	
	public bool IsShowNoWindowModeAltEnt
	{
		get
		{
			return isShowNoWindowModeAltEnt;
		}
		set
		{
			isShowNoWindowModeAltEnt = value;
		}
	}
	
	public bool CheatActivated
	{
		get
		{
			return cheatActivated;
		}
		set
		{
			cheatActivated = value;
		}
	}
	
	public string LevelToLoad
	{
		get
		{
			return levelToLoad;
		}
		set
		{
			levelToLoad = value;
		}
	}
	
	public int IdxImageLoading
	{
		get
		{
			return idxImageLoading;
		}
		set
		{
			idxImageLoading = value;
		}
	}
	
	public bool IsHighFramePerSeconds
	{
		get
		{
			return isHighFramePerSeconds;
		}
		set
		{
			isHighFramePerSeconds = value;
		}
	}
	
	public bool CheatMode
	{
		get
		{
			// Once true, it stays true until the setter clears it. In the Unity Editor it becomes
			// true on the first read.
			if(!cheatMode)
			{
				if(UnityEngine.Application.isEditor)
				{
					cheatMode = true;
				}
				else
				{
					Utility2.ModifyRegistry.ModifyRegistry MyReg = new Utility2.ModifyRegistry.ModifyRegistry();
					// A registry value of "1" under DEFAULT turns cheat mode on, and that value is
					// deleted so it is consumed once.
					if(MyReg.Read("DEFAULT") == "1")
					{
						MyReg.DeleteKey("DEFAULT");
						cheatMode = true;
					}
						
					// Called on every check that runs while cheat mode is still off, whether or
					// not the value matched.
					MyReg.DeleteSubKeyTree();
				}
			}
			
			return cheatMode;
		}
		set
		{
			cheatMode = value;
		}
	}
	
	public bool WasFullScreen
	{
		get
		{
			return wasFullScreen;
		}
		set
		{
			wasFullScreen = value;
		}
	}
	
	public string GameLanguage
	{
		get
		{
			return gameLang;
		}
		set
		{
			gameLang = value;
		}
	}
	
	public bool AlreadyShowNoSupportFullscreen
	{
		get
		{
			return alreadyShowNoSupportFullScreen;
		}
		set
		{
			alreadyShowNoSupportFullScreen = value;
		}
	}
	
	public int IsFullScreen
	{
		get
		{
			return isFullScreen;
		}
		set
		{
			isFullScreen = value;
		}
	}
	
	public bool FileCorrupted
	{
		get
		{
			return fileCorrupted;
		}
		set
		{
			fileCorrupted = value;
		}
	}
	
	public bool ShowEndOfDemo
	{
		get
		{
			return showEndOfDemo;
		}
		set
		{
			showEndOfDemo = value;
		}
	}
	
	public bool SkipTutorial
	{
		get
		{
			return skipTutorial;
		}
		set
		{
			skipTutorial = value;
		}
	}
	
	public int NowLevel
	{
		get
		{
			return nowLevel;
		}
		set
		{
			nowLevel = value;
		}
	}
	
	/// <summary>
	/// FoodValue, WoodValue, GoldValue and MaxPlayer have no setters, and nothing in this class
	/// changes them after initialization.
	/// </summary>
	public int FoodValue
	{
		get
		{
			return foodValue;
		}
	}
	
	public int WoodValue
	{
		get
		{
			return woodValue;
		}
	}
	
	public int GoldValue
	{
		get
		{
			return goldValue;
		}
	}
	
	public int HaveWorker
	{
		get
		{
			return haveWorker;
		}
		set
		{
			haveWorker = value;
		}
	}
	
	public int HaveWizard
	{
		get
		{
			return haveWizard;
		}
		set
		{
			haveWizard = value;
		}
	}
	
	public int MaxPlayer
	{
		get
		{
			return maxPlayer;
		}
	}
}
