/*
 * Plays the movie selected by GlobalDefines.Instance.LevelToLoad with timed subtitles, then moves
 * on to the Loading scene. Start picks the movie, duration and subtitle set and starts a timer,
 * and either that timer or the skip button sets sequence to 200. LateUpdate turns that into a
 * single teardown that fades in a loading image and the finish sprite, and the finished fade calls
 * LoadLevel.
 */
using UnityEngine;
using System.Collections;

public class MovieContainer : MonoBehaviour 
{
	protected static MovieContainer instance = null;
	public static MovieContainer Instance { get { return instance; } }
	
	public PlayMovie playMovie;
	public AudioSource movieVolume;
	public AudioListener soundListener;
	
	/// <summary>
	/// Step state read by LateUpdate: 100 while the movie plays, 200 to run the teardown, 300 once
	/// it has run.
	/// </summary>
	protected int sequence;
	protected float durationMovie;
	protected float numFadingTime = 2f;
	
	#region Built-in Update
	private void Awake() 
	{
		instance = this;
		
		if(GameObject.FindGameObjectWithTag("GameController") == null)
		{
			GameObject settingStructure = Instantiate( Resources.Load( "SettingStructure" ) ) as GameObject;
			settingStructure.name = "SettingStructure";
		}
		
		if(GlobalDefines.Instance.LevelToLoad == "Movie" || GlobalDefines.Instance.LevelToLoad == "Ending")
		{
			if(GlobalDefines.Instance.LevelToLoad == "Ending")
			{
				AudioMaxi.StopAmbience();
			}
			
			soundListener.enabled = false;
			AudioMaxi.FadeOutBGM();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		Screen.showCursor = true;
		
		movieVolume.volume = SettingStructure.musicVolume;
		// An empty LevelToLoad selects the first opening. Any value outside these three cases
		// leaves the movie name as set in the scene and durationMovie at 0.
		if(GlobalDefines.Instance.LevelToLoad == string.Empty)
		{
			playMovie.movieName = "Opening";
			gameObject.GetComponent<MovieSubtitle>().SetAndShowSubtitle("TimingMovie1");
			
			durationMovie = 187;//Display Opening - Story
		}
		else if(GlobalDefines.Instance.LevelToLoad == "Movie")
		{
			playMovie.movieName = "Opening2";
			gameObject.GetComponent<MovieSubtitle>().SetAndShowSubtitle("TimingMovie2");
			
			durationMovie = 70;//Display Opening - End Game
		}
		else if(GlobalDefines.Instance.LevelToLoad == "Ending")
		{
			playMovie.movieName = "Ending";
			gameObject.GetComponent<MovieSubtitle>().SetAndShowSubtitle("TimingMovie3");
			
			durationMovie = 106;//Display Ending - End Game
		}
		
		playMovie.Play();
		
		UIButton skip = Instantiate( Resources.Load("System/SkipAll", typeof(UIButton)) ) as UIButton;
			
		if(skip != null)
		{
			skip.name = "SkipAll";
			skip.transform.parent = transform.parent.transform;
			skip.transform.localPosition = new Vector3(0f, 340f, -97f);
			
			skip.soundOnClick = SettingStructure.btnGlobal;
			skip.soundOnOver = SettingStructure.btnGlobal;
			
			skip.SetValueChangedDelegate(SkipMovie);	
		}
		
		sequence = 100;
		// The coroutine is started by name so that SkipMovie can stop it with StopCoroutine.
		StartCoroutine("WaitForDuration");
	}
	
	IEnumerator WaitForDuration()
	{		
		yield return new WaitForSeconds(durationMovie);
		
		playMovie.mTex.Stop();
		sequence = 200;
	}
	
	void SkipMovie(IUIObject obj)
	{
		obj.controlIsEnabled = false;
		
		if(Time.timeScale > 0)
		{
			if(playMovie.mTex != null)
			{
				// Stopping the timer keeps it from setting 200 again after LateUpdate has moved on
				// to 300, which would run the teardown a second time.
				StopCoroutine("WaitForDuration");
				playMovie.mTex.Stop();
				sequence = 200;
			}
		}
	}
	
	IEnumerator WaitAWhileForMobile()
	{
		yield return new WaitForSeconds(2f);
		sequence = 200;
	}
	
	void LateUpdate() 
	{
		switch(sequence)
		{
			case 0:
				break;
			case 100:
				break;
			case 150:
				break;
			case 180:
				break;
			case 200:
				playMovie.DestroyMovie();
			
				exSprite loadingBG = GameObject.FindGameObjectWithTag("Respawn").GetComponent<exSprite>();
				// The integer overload of Random.Range excludes its upper bound, so the image
				// index is 1 to 10.
				GlobalDefines.Instance.IdxImageLoading = Random.Range(1,11);
				loadingBG.renderer.material.mainTexture = Resources.Load("Loading/image" + GlobalDefines.Instance.IdxImageLoading) as Texture;
				FadeSpriteEx2d.Do(loadingBG, Ex2dAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 1f), new Ex2dAnimation.Interpolator(Ex2dAnimation.linear), 0.5f, 0f, null, null);
				
				exSprite finish = GameObject.FindGameObjectWithTag("Finish").GetComponent<exSprite>();
				finish.GetComponent<BoxCollider>().enabled = true;
				// Only this fade has a completion callback, so LoadLevel runs once the finish
				// sprite reaches full opacity.
				FadeSpriteEx2d.Do(finish, Ex2dAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 1f), new Ex2dAnimation.Interpolator(Ex2dAnimation.linear), 0.5f, 0f, null, LoadLevel);
				
				// Leaving 200 at once makes the teardown run a single time.
				sequence = 300;
				break;
			default:
				break;
		}
	}
	
	void LoadLevel(Ex2dAnimation anim)
	{
		// Records the next destination before loading the Loading scene: empty or Ending becomes
		// MainMenu, Movie becomes WorldMap, and any other value is kept unchanged.
		if(GlobalDefines.Instance.LevelToLoad == string.Empty || GlobalDefines.Instance.LevelToLoad == "Ending")
		{
			GlobalDefines.Instance.LevelToLoad = "MainMenu";
		}
		else if(GlobalDefines.Instance.LevelToLoad == "Movie")
		{
			GlobalDefines.Instance.LevelToLoad = "WorldMap";
		}
			
		Application.LoadLevel("Loading");
		
	}
	#endregion
	
	void OnApplicationQuit() 
	{
	}
}
