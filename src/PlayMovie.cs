using UnityEngine;

/// <summary>
/// Shows a movie on this object's renderer. movieName is the movie under Resources; a missing
/// movie gives a blank movie texture that plays until it is stopped. The movie's sound goes
/// through the AudioSource on this object, whose volume the scene sets.
/// </summary>
public class PlayMovie : MonoBehaviour {
	
	public string movieName = string.Empty;
	[HideInInspector]
	public MovieTexture mTex;
	
	public void Play() {
		mTex = Resources.Load(movieName, typeof(MovieTexture)) as MovieTexture;
		if(mTex == null) {
			mTex = new MovieTexture();
		}
		
		renderer.material.mainTexture = mTex;
		
		AudioSource movieSound = GetComponent<AudioSource>();
		if(movieSound != null) {
			movieSound.clip = mTex.audioClip;
			movieSound.Play();
		}
		
		mTex.Play();
		Debug.Log("[video] " + movieName + " plays");
	}
	
	/// <summary>
	/// Stops the movie and its sound and releases the texture; mTex is null afterwards.
	/// </summary>
	public void DestroyMovie() {
		if(mTex != null) {
			mTex.Stop();
		}
		
		AudioSource movieSound = GetComponent<AudioSource>();
		if(movieSound != null) {
			movieSound.Stop();
		}
		
		renderer.material.mainTexture = null;
		mTex = null;
	}
}
