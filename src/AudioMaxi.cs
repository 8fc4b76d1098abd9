using UnityEngine;
using PathologicalGames;

/// <summary>
/// The game's sound manager: background music, ambience and sound effects, each played by name
/// from the clips under Resources "Sound/". Its sources live on one object kept across scenes and
/// created by the first call. Volumes come from SettingStructure; music fades in and out over
/// FADE_TIME seconds of real time, so a pause does not hold a fade.
/// </summary>
public class AudioMaxi : MonoBehaviour {
	
	protected const string SOUND_PATH = "Sound/";
	protected const float FADE_TIME = 1f;
	
	protected static AudioMaxi instance;
	
	protected AudioSource bgmSource;
	protected AudioSource ambienceSource;
	protected AudioSource sfxSource;
	
	protected string bgmName = string.Empty;
	protected string ambienceName = string.Empty;
	protected bool isBGMPlaying;
	protected bool isAmbiencePlaying;
	// Volume change per second of the music: above 0 fades in, below 0 fades out.
	protected float bgmFadeSpeed;
	protected float lastRealtime;
	protected bool isNoSoundCardPending;
	
	protected static AudioMaxi Instance {
		get {
			if(instance == null) {
				GameObject audioObject = new GameObject("AudioMaxi");
				DontDestroyOnLoad(audioObject);
				instance = audioObject.AddComponent<AudioMaxi>();
				instance.Init();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Unity opens no output when the machine has no audio device and then reports an output
	/// sample rate of 0; the player is told once with the NoSoundCard pop-up, as soon as the
	/// pop-up pool exists.
	/// </summary>
	protected void Init() {
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		ambienceSource = gameObject.AddComponent<AudioSource>();
		ambienceSource.loop = true;
		sfxSource = gameObject.AddComponent<AudioSource>();
		
		lastRealtime = Time.realtimeSinceStartup;
		isNoSoundCardPending = AudioSettings.outputSampleRate <= 0;
	}
	
	/// <summary>
	/// The same music already playing goes on at full volume; an empty name stops the music.
	/// </summary>
	public static void PlayBGM(string name) {
		AudioMaxi maxi = Instance;
		maxi.bgmFadeSpeed = 0f;
		maxi.bgmSource.volume = SettingStructure.musicVolume;
		if(name == maxi.bgmName && maxi.isBGMPlaying) {
			return;
		}
		
		maxi.bgmSource.Stop();
		maxi.bgmName = name;
		maxi.StartBGM();
	}
	
	public static void StopBGM() {
		AudioMaxi maxi = Instance;
		maxi.bgmFadeSpeed = 0f;
		maxi.bgmSource.Stop();
		maxi.isBGMPlaying = false;
	}
	
	/// <summary>
	/// Brings the current music up from silence, starting it again if a fade-out stopped it.
	/// </summary>
	public static void FadeInBGM() {
		AudioMaxi maxi = Instance;
		maxi.bgmSource.volume = 0f;
		if(!maxi.isBGMPlaying) {
			maxi.StartBGM();
		}
		maxi.bgmFadeSpeed = SettingStructure.musicVolume / FADE_TIME;
	}
	
	/// <summary>
	/// Lowers the music to silence and stops it; FadeInBGM brings the same music back.
	/// </summary>
	public static void FadeOutBGM() {
		AudioMaxi maxi = Instance;
		if(!maxi.isBGMPlaying) {
			return;
		}
		maxi.bgmFadeSpeed = -Mathf.Max(maxi.bgmSource.volume, 0.01f) / FADE_TIME;
	}
	
	public static void SetVolumeBGM(float volume) {
		Instance.bgmSource.volume = volume;
	}
	
	public static void PlayAmbience(string name) {
		AudioMaxi maxi = Instance;
		maxi.ambienceSource.volume = SettingStructure.environmentVolume;
		if(name == maxi.ambienceName && maxi.isAmbiencePlaying) {
			return;
		}
		
		maxi.ambienceSource.Stop();
		maxi.ambienceName = name;
		maxi.isAmbiencePlaying = maxi.PlayLoop(maxi.ambienceSource, name, "ambience");
	}
	
	public static void StopAmbience() {
		AudioMaxi maxi = Instance;
		maxi.ambienceSource.Stop();
		maxi.isAmbiencePlaying = false;
	}
	
	public static void SetVolumeAmbience(float volume) {
		Instance.ambienceSource.volume = volume;
	}
	
	public static void PlaySFX(string name) {
		PlaySFX(name, SettingStructure.sfxVolume);
	}
	
	public static void PlaySFX(string name, float volume) {
		AudioMaxi maxi = Instance;
		AudioClip clip = LoadClip(name);
		if(clip == null) {
			Debug.Log("[audio] sound " + name + " plays");
			return;
		}
		maxi.sfxSource.PlayOneShot(clip, volume);
	}
	
	protected static AudioClip LoadClip(string name) {
		return Resources.Load(SOUND_PATH + name, typeof(AudioClip)) as AudioClip;
	}
	
	protected void StartBGM() {
		isBGMPlaying = PlayLoop(bgmSource, bgmName, "music");
	}
	
	/// <summary>
	/// An empty name plays nothing. A missing clip is reported by name and counts as playing, so
	/// the same name is not started again.
	/// </summary>
	protected bool PlayLoop(AudioSource source, string name, string kind) {
		if(name == string.Empty) {
			return false;
		}
		
		source.clip = LoadClip(name);
		if(source.clip == null) {
			Debug.Log("[audio] " + kind + " " + name + " plays");
		}
		else {
			source.Play();
		}
		return true;
	}
	
	void Update() {
		float now = Time.realtimeSinceStartup;
		float deltaTime = now - lastRealtime;
		lastRealtime = now;
		
		if(bgmFadeSpeed > 0f) {
			bgmSource.volume = Mathf.Min(bgmSource.volume + bgmFadeSpeed * deltaTime, SettingStructure.musicVolume);
			if(bgmSource.volume >= SettingStructure.musicVolume) {
				bgmFadeSpeed = 0f;
			}
		}
		else if(bgmFadeSpeed < 0f) {
			bgmSource.volume = Mathf.Max(bgmSource.volume + bgmFadeSpeed * deltaTime, 0f);
			if(bgmSource.volume <= 0f) {
				bgmFadeSpeed = 0f;
				bgmSource.Stop();
				isBGMPlaying = false;
			}
		}
		
		// The pop-up comes from the scenes' "PoolObject" pool, which its dismissal returns it to.
		if(isNoSoundCardPending && PoolManager.Pools.ContainsKey("PoolObject")) {
			isNoSoundCardPending = false;
			Transform noSoundCard = Resources.Load("System/NoSoundCard", typeof(Transform)) as Transform;
			PoolManager.Pools["PoolObject"].Spawn(noSoundCard, new Vector3(0f, 0f, -55f), Quaternion.identity);
		}
	}
}
