// Stand-in for Unity's coroutine types: Coroutine, WaitForSeconds (scaled time), WaitForEndOfFrame,
// WWW (file:// URLs read the real file) and AsyncOperation. Engine.cs resumes the waiting routines.
using System.Collections;
using System.IO;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal string name;
		internal bool done;
		internal object wait;
		internal int frame;
		internal double until;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame { }

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1f : 0f;
	}

	// The download finishes at once; `yield return www` resumes on the next frame.
	public sealed class WWW
	{
		readonly string path;
		readonly byte[] data;

		public WWW(string url)
		{
			if (url.StartsWith("file://"))
			{
				path = url.Substring("file://".Length);
				if (File.Exists(path)) data = File.ReadAllBytes(path);
			}
			error = data != null ? null : "Couldn't open file " + (path ?? url);
		}

		public string error { get; }
		public string text => data == null ? "" : new StreamReader(new MemoryStream(data)).ReadToEnd();

		// Named after the file; Unity gives a blank placeholder texture when nothing was loaded.
		public Texture texture => new Texture { name = Path.GetFileNameWithoutExtension(path) };
	}
}
