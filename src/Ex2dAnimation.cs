using UnityEngine;

/// <summary>
/// Base of the game's animations on ex2D sprites, shaped like EZ GUI's EZAnimation: it waits its
/// delay, interpolates its value over the duration and then calls the finish delegate.
/// Ex2dAnimator steps every running one each frame; a destroyed subject ends it silently.
/// </summary>
public abstract class Ex2dAnimation {
	
	public enum ANIM_MODE {
		To,
		FromTo
	}
	
	/// <summary>
	/// Standard easing signature: value at time, from start, changing by delta over duration.
	/// </summary>
	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(Ex2dAnimation anim);
	
	protected ANIM_MODE mode;
	protected Interpolator interpolator;
	protected float duration;
	protected float delay;
	protected float timeElapsed;
	protected bool started;
	protected CompletionDelegate startDelegate;
	protected CompletionDelegate finishDelegate;
	
	public static float linear(float time, float start, float delta, float duration) {
		return delta * time / duration + start;
	}
	
	public abstract Object GetSubject();
	
	/// <summary>
	/// Reads the start value once the delay is over.
	/// </summary>
	protected abstract void Begin();
	
	/// <summary>
	/// Sets the value for a time inside the duration.
	/// </summary>
	protected abstract void Animate(float time);
	
	/// <summary>
	/// Sets the end value exactly.
	/// </summary>
	protected abstract void Finish();
	
	/// <summary>
	/// Advances by deltaTime; false once the animation is over.
	/// </summary>
	public bool Step(float deltaTime) {
		if(GetSubject() == null) {
			return false;
		}
		
		if(delay > 0f) {
			delay -= deltaTime;
			if(delay > 0f) {
				return true;
			}
			// The part of the frame left after the delay already counts for the animation.
			deltaTime = -delay;
			delay = 0f;
		}
		
		if(!started) {
			started = true;
			Begin();
			if(startDelegate != null) {
				startDelegate(this);
			}
		}
		
		timeElapsed += deltaTime;
		if(timeElapsed < duration) {
			Animate(timeElapsed);
			return true;
		}
		
		Finish();
		if(finishDelegate != null) {
			finishDelegate(this);
		}
		return false;
	}
}
