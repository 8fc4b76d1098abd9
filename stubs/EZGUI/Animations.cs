// Stand-in for EZ GUI's animations: EZAnimation (modes, Penner easing interpolators, completion
// delegates, looping), the Do(...) of FadeSprite, FadeSpriteAlpha, FadeText, FadeTextAlpha,
// AnimatePosition, AnimateScale, AnimateRotation, AnimateRotationEuler and Crash, and EZAnimator,
// which advances them each frame on real time scaled by its own timeScale (so menus still animate
// while Time.timeScale is 0). A negative duration loops; an animation whose subject is destroyed
// ends silently.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each animation reads its subject's values as float arrays on its first frame after the delay
/// (unless a from value was given; By adds to what it read), then each Step adds to elapsed time
/// and writes start + (end − start) × the interpolator's fraction through the subclass's Write. Run
/// hands the animation to EZAnimator, which creates itself on first use on a holder kept across
/// scene loads and steps every running animation from Update, dropping each one whose Step returns
/// true. A negative duration repeats: pingPong swaps start and end, restartOnRepeat keeps them, and
/// otherwise the course moves on by the same change. Stop ends the animation without the finish
/// delegate, while End and a normal finish apply fraction 1 and then call it. A destroyed subject
/// ends the animation with neither delegate.
/// </summary>
public abstract class EZAnimation
{
	// With one value To and PlayOnce go to it, By adds it; with two values (FromTo, or any mode
	// given a start) the animation runs from the first to the second.
	public enum ANIM_MODE { FromTo, To, By, PlayOnce }

	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	// When looping: run back the other way each time...
	public bool pingPong;
	// ...else start over from the start value (otherwise go on by the same change).
	public bool restartOnRepeat;

	ANIM_MODE mode;
	float[] from, to;
	protected float[] start, end;
	Interpolator interpolator;
	protected float duration;
	float wait, elapsed;
	bool repeat, begun, finished;
	CompletionDelegate onStart, onFinish;

	public abstract object GetSubject();
	protected abstract bool SubjectGone { get; }
	protected abstract float[] Read();
	protected abstract void Write(float[] v);

	protected EZAnimation Run(ANIM_MODE mode, float[] from, float[] to, Interpolator interp, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		this.mode = mode;
		this.from = from;
		this.to = to;
		interpolator = interp;
		repeat = duration < 0f;
		this.duration = Math.Abs(duration);
		wait = delay;
		onStart = startDel;
		onFinish = endDel;
		EZAnimator.Add(this);
		return this;
	}

	// Stops where it is, without the finish delegate.
	public void Stop()
	{
		finished = true;
	}

	// Jumps to the end and calls the finish delegate.
	public void End()
	{
		if (finished)
			return;
		if (SubjectGone)
		{
			finished = true;
			return;
		}
		if (!begun)
			Begin();
		Finish();
	}

	// One frame of dt seconds; true once the animation is over.
	internal bool Step(float dt)
	{
		if (finished || SubjectGone)
			return true;
		if (!begun)
		{
			wait -= dt;
			if (wait > 0f)
				return false;
			dt = -wait;
			Begin();
			if (finished)
				return true;
		}
		elapsed += dt;
		while (repeat && elapsed >= duration)
		{
			elapsed -= duration;
			Repeat();
		}
		if (!repeat && elapsed >= duration)
		{
			Finish();
			return true;
		}
		Apply(interpolator(elapsed, 0f, 1f, duration));
		return false;
	}

	void Begin()
	{
		begun = true;
		float[] now = Read();
		start = from ?? now;
		end = to;
		if (from == null && mode == ANIM_MODE.By)
		{
			end = new float[now.Length];
			for (int i = 0; i < now.Length; i++)
				end[i] = now[i] + to[i];
		}
		Aim();
		if (onStart != null)
			onStart(this);
	}

	void Repeat()
	{
		if (pingPong)
		{
			float[] t = start;
			start = end;
			end = t;
		}
		else if (!restartOnRepeat)
		{
			for (int i = 0; i < start.Length; i++)
			{
				float change = end[i] - start[i];
				start[i] = end[i];
				end[i] += change;
			}
		}
	}

	void Finish()
	{
		Apply(1f);
		finished = true;
		if (onFinish != null)
			onFinish(this);
	}

	// Fixes the course once start and end are known.
	protected virtual void Aim()
	{
	}

	// Puts the subject at fraction f (0 start, 1 end; easing may overshoot) of its course.
	protected virtual void Apply(float f)
	{
		float[] v = new float[start.Length];
		for (int i = 0; i < v.Length; i++)
			v[i] = start[i] + (end[i] - start[i]) * f;
		Write(v);
	}

	protected static float[] Rgba(Color c)
	{
		return new float[] { c.r, c.g, c.b, c.a };
	}

	protected static float[] Alpha(Color c)
	{
		return new float[] { c.a };
	}

	protected static float[] Xyz(Vector3 v)
	{
		return new float[] { v.x, v.y, v.z };
	}

	protected static Vector3 ToVector(float[] v)
	{
		return new Vector3(v[0], v[1], v[2]);
	}

	// Robert Penner's easing equations: t elapsed, b start, c change, d duration.
	public static float linear(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}

	public static float elasticOut(float t, float b, float c, float d)
	{
		if (t == 0f)
			return b;
		t /= d;
		if (t == 1f)
			return b + c;
		float p = d * 0.3f;
		float s = p / 4f;
		return (float)(c * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p)) + c + b;
	}

	public static float expInOut(float t, float b, float c, float d)
	{
		if (t == 0f)
			return b;
		if (t == d)
			return b + c;
		t /= d / 2f;
		if (t < 1f)
			return c / 2f * (float)Math.Pow(2, 10 * (t - 1)) + b;
		return c / 2f * (float)(-Math.Pow(2, -10 * (t - 1)) + 2) + b;
	}
}

public class EZAnimator : MonoBehaviour
{
	public static float timeScale = 1f;

	static EZAnimator instance;
	readonly List<EZAnimation> running = new List<EZAnimation>();
	float lastTime;

	internal static void Add(EZAnimation anim)
	{
		if (instance == null)
			instance = Spawn<EZAnimator>("EZAnimator");
		instance.running.Add(anim);
	}

	// The plug-in's own objects live on hidden holders kept across scenes.
	internal static T Spawn<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}

	void Awake()
	{
		lastTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = (now - lastTime) * timeScale;
		lastTime = now;
		foreach (EZAnimation anim in running.ToArray())
			if (anim.Step(dt))
				running.Remove(anim);
	}
}

public class FadeSprite : EZAnimation
{
	SpriteRoot sprite;

	public override object GetSubject() { return sprite; }
	protected override bool SubjectGone { get { return sprite == null; } }
	protected override float[] Read() { return Rgba(sprite.color); }
	protected override void Write(float[] v) { sprite.SetColor(new Color(v[0], v[1], v[2], v[3])); }

	public static FadeSprite Do(SpriteRoot sprite, ANIM_MODE mode, Color to, Interpolator interp, float duration, float delay)
	{
		return Do(sprite, mode, to, interp, duration, delay, null, null);
	}

	public static FadeSprite Do(SpriteRoot sprite, ANIM_MODE mode, Color to, Interpolator interp, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeSprite)new FadeSprite { sprite = sprite }.Run(mode, null, Rgba(to), interp, duration, delay, startDel, endDel);
	}

	public static FadeSprite Do(SpriteRoot sprite, ANIM_MODE mode, Color from, Color to, Interpolator interp, float duration,
		float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeSprite)new FadeSprite { sprite = sprite }.Run(mode, Rgba(from), Rgba(to), interp, duration, delay, startDel, endDel);
	}
}

public class FadeSpriteAlpha : EZAnimation
{
	SpriteRoot sprite;

	public override object GetSubject() { return sprite; }
	protected override bool SubjectGone { get { return sprite == null; } }
	protected override float[] Read() { return Alpha(sprite.color); }

	protected override void Write(float[] v)
	{
		Color c = sprite.color;
		sprite.SetColor(new Color(c.r, c.g, c.b, v[0]));
	}

	public static FadeSpriteAlpha Do(SpriteRoot sprite, ANIM_MODE mode, Color to, Interpolator interp, float duration, float delay)
	{
		return Do(sprite, mode, to, interp, duration, delay, null, null);
	}

	public static FadeSpriteAlpha Do(SpriteRoot sprite, ANIM_MODE mode, Color to, Interpolator interp, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeSpriteAlpha)new FadeSpriteAlpha { sprite = sprite }.Run(mode, null, Alpha(to), interp, duration, delay, startDel, endDel);
	}

	public static FadeSpriteAlpha Do(SpriteRoot sprite, ANIM_MODE mode, Color from, Color to, Interpolator interp, float duration,
		float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeSpriteAlpha)new FadeSpriteAlpha { sprite = sprite }.Run(mode, Alpha(from), Alpha(to), interp, duration, delay, startDel, endDel);
	}
}

public class FadeText : EZAnimation
{
	SpriteText text;

	public override object GetSubject() { return text; }
	protected override bool SubjectGone { get { return text == null; } }
	protected override float[] Read() { return Rgba(text.color); }
	protected override void Write(float[] v) { text.SetColor(new Color(v[0], v[1], v[2], v[3])); }

	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color to, Interpolator interp, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeText)new FadeText { text = text }.Run(mode, null, Rgba(to), interp, duration, delay, startDel, endDel);
	}

	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color from, Color to, Interpolator interp, float duration,
		float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeText)new FadeText { text = text }.Run(mode, Rgba(from), Rgba(to), interp, duration, delay, startDel, endDel);
	}
}

public class FadeTextAlpha : EZAnimation
{
	SpriteText text;

	public override object GetSubject() { return text; }
	protected override bool SubjectGone { get { return text == null; } }
	protected override float[] Read() { return Alpha(text.color); }

	protected override void Write(float[] v)
	{
		Color c = text.color;
		text.SetColor(new Color(c.r, c.g, c.b, v[0]));
	}

	public static FadeTextAlpha Do(SpriteText text, ANIM_MODE mode, Color to, Interpolator interp, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeTextAlpha)new FadeTextAlpha { text = text }.Run(mode, null, Alpha(to), interp, duration, delay, startDel, endDel);
	}

	public static FadeTextAlpha Do(SpriteText text, ANIM_MODE mode, Color from, Color to, Interpolator interp, float duration,
		float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (FadeTextAlpha)new FadeTextAlpha { text = text }.Run(mode, Alpha(from), Alpha(to), interp, duration, delay, startDel, endDel);
	}
}

// Moves the local position.
public class AnimatePosition : EZAnimation
{
	GameObject subject;

	public override object GetSubject() { return subject; }
	protected override bool SubjectGone { get { return subject == null; } }
	protected override float[] Read() { return Xyz(subject.transform.localPosition); }
	protected override void Write(float[] v) { subject.transform.localPosition = ToVector(v); }

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 to, Interpolator interp, float duration, float delay)
	{
		return Do(sub, mode, to, interp, duration, delay, null, null);
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 to, Interpolator interp, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (AnimatePosition)new AnimatePosition { subject = sub }.Run(mode, null, Xyz(to), interp, duration, delay, startDel, endDel);
	}
}

public class AnimateScale : EZAnimation
{
	GameObject subject;

	public override object GetSubject() { return subject; }
	protected override bool SubjectGone { get { return subject == null; } }
	protected override float[] Read() { return Xyz(subject.transform.localScale); }
	protected override void Write(float[] v) { subject.transform.localScale = ToVector(v); }

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 to, Interpolator interp, float duration, float delay)
	{
		return Do(sub, mode, to, interp, duration, delay, null, null);
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 to, Interpolator interp, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (AnimateScale)new AnimateScale { subject = sub }.Run(mode, null, Xyz(to), interp, duration, delay, startDel, endDel);
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 from, Vector3 to, Interpolator interp, float duration,
		float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (AnimateScale)new AnimateScale { subject = sub }.Run(mode, Xyz(from), Xyz(to), interp, duration, delay, startDel, endDel);
	}
}

// Turns the local rotation to Euler angles the short way round each axis.
public class AnimateRotation : EZAnimation
{
	GameObject subject;

	public override object GetSubject() { return subject; }
	protected override bool SubjectGone { get { return subject == null; } }
	protected override float[] Read() { return Xyz(subject.transform.localEulerAngles); }
	protected override void Write(float[] v) { subject.transform.localEulerAngles = ToVector(v); }

	protected override void Aim()
	{
		end = (float[])end.Clone();
		for (int i = 0; i < end.Length; i++)
		{
			float d = (end[i] - start[i]) % 360f;
			if (d > 180f)
				d -= 360f;
			else if (d < -180f)
				d += 360f;
			end[i] = start[i] + d;
		}
	}

	public static AnimateRotation Do(GameObject sub, ANIM_MODE mode, Vector3 to, Interpolator interp, float duration, float delay)
	{
		return (AnimateRotation)new AnimateRotation { subject = sub }.Run(mode, null, Xyz(to), interp, duration, delay, null, null);
	}
}

// Runs the local Euler angles through every value between, so 0 to 720 spins twice.
public class AnimateRotationEuler : EZAnimation
{
	GameObject subject;

	public override object GetSubject() { return subject; }
	protected override bool SubjectGone { get { return subject == null; } }
	protected override float[] Read() { return Xyz(subject.transform.localEulerAngles); }
	protected override void Write(float[] v) { subject.transform.localEulerAngles = ToVector(v); }

	public static AnimateRotationEuler Do(GameObject sub, ANIM_MODE mode, Vector3 from, Vector3 to, Interpolator interp,
		float duration, float delay)
	{
		return Do(sub, mode, from, to, interp, duration, delay, null, null);
	}

	public static AnimateRotationEuler Do(GameObject sub, ANIM_MODE mode, Vector3 from, Vector3 to, Interpolator interp,
		float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (AnimateRotationEuler)new AnimateRotationEuler { subject = sub }.Run(mode, Xyz(from), Xyz(to), interp, duration, delay, startDel, endDel);
	}
}

// Shakes the local position up to magnitude either way, dying down, and ends where it began.
public class Crash : EZAnimation
{
	const float ShakesPerSecond = 12f;

	GameObject subject;
	Vector3 magnitude;

	public override object GetSubject() { return subject; }
	protected override bool SubjectGone { get { return subject == null; } }
	protected override float[] Read() { return Xyz(subject.transform.localPosition); }
	protected override void Write(float[] v) { subject.transform.localPosition = ToVector(v); }

	protected override void Apply(float f)
	{
		float swing = (float)Math.Sin(f * duration * ShakesPerSecond * 2 * Math.PI) * (1f - f);
		Write(Xyz(ToVector(start) + magnitude * swing));
	}

	public static Crash Do(GameObject sub, Vector3 magnitude, float duration, float delay)
	{
		return Do(sub, magnitude, duration, delay, null, null);
	}

	public static Crash Do(GameObject sub, Vector3 magnitude, float duration, float delay,
		CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return (Crash)new Crash { subject = sub, magnitude = magnitude }.Run(ANIM_MODE.To, null, Xyz(Vector3.zero), linear, duration, delay, startDel, endDel);
	}
}
