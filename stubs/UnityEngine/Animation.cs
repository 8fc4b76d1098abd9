// Stand-in for Unity's legacy Animation component and its AnimationState entries. Nothing moves:
// any clip the game names (in Play or this[name]) gets a state; the clip played becomes the
// current one and counts as playing until Stop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationState current;

		public bool isPlaying { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = states.Find(s => s.name == name);
				if (state == null) states.Add(state = new AnimationState(name));
				return state;
			}
		}

		public bool Play(string name)
		{
			current = this[name];
			isPlaying = true;
			return true;
		}

		// Replays the current clip, or the first known one; false when there is none.
		public bool Play()
		{
			if (current == null && states.Count > 0) current = states[0];
			if (current == null) return false;
			isPlaying = true;
			return true;
		}

		public void Stop() { isPlaying = false; }

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class AnimationState
	{
		public readonly string name;
		public float speed = 1f;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

		internal AnimationState(string name) { this.name = name; }
	}
}
