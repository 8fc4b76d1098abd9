// Stand-in for Unity's audio: AudioSource, AudioClip, AudioListener and AudioSettings. No sound
// is made; a clip that starts playing is logged as "[audio] <clip> plays on <object>", and without
// an audio device (Engine.HasAudioDevice false) nothing plays and the output rate is 0.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = Sound(clip);
		}

		// Plays the clip once over whatever this source plays; not counted in isPlaying.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Sound(clip);
		}

		public void Stop() { isPlaying = false; }

		bool Sound(AudioClip sound)
		{
			if (sound == null || !Engine.HasAudioDevice) return false;
			Engine.Output?.Invoke("[audio] " + sound.name + " plays on " + gameObject.name);
			return true;
		}
	}

	public static class AudioSettings
	{
		// Samples per second of the output device (Unity's usual 44100), 0 without one.
		public static int outputSampleRate { get { return Engine.HasAudioDevice ? 44100 : 0; } }
	}

	public class AudioListener : Behaviour { }
}
