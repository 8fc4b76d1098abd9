using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the Ex2dAnimation instances, like EZ GUI's EZAnimator: one object kept across scenes,
/// created by the first animation. Time is real time scaled by timeScale, so fades still run while
/// Time.timeScale is 0 (pause menus) unless the game sets timeScale to 0 as well.
/// </summary>
public class Ex2dAnimator : MonoBehaviour {
	
	public static float timeScale = 1f;
	
	protected static Ex2dAnimator instance;
	
	protected List<Ex2dAnimation> animations = new List<Ex2dAnimation>();
	protected float lastRealtime;
	
	/// <summary>
	/// A new animation replaces a running one of the same kind on the same subject, so a later
	/// fade is never undone by an earlier one that ends after it.
	/// </summary>
	public static void AddAnimation(Ex2dAnimation anim) {
		if(instance == null) {
			GameObject animatorObject = new GameObject("Ex2dAnimator");
			DontDestroyOnLoad(animatorObject);
			instance = animatorObject.AddComponent<Ex2dAnimator>();
			instance.lastRealtime = Time.realtimeSinceStartup;
		}
		
		instance.animations.RemoveAll(running => running.GetType() == anim.GetType() && running.GetSubject() == anim.GetSubject());
		instance.animations.Add(anim);
	}
	
	void Update() {
		float now = Time.realtimeSinceStartup;
		float deltaTime = (now - lastRealtime) * timeScale;
		lastRealtime = now;
		
		// Finish delegates may start or replace animations, so a copy is walked and replaced ones
		// are skipped.
		foreach(Ex2dAnimation anim in animations.ToArray()) {
			if(!animations.Contains(anim)) {
				continue;
			}
			if(!anim.Step(deltaTime)) {
				animations.Remove(anim);
			}
		}
	}
}
