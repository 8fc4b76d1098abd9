// Stand-in for EZ GUI / SpriteManager 2's sprites: SpriteRoot (color, size, hidden flag),
// SpriteBase and PackedSprite (frame animations by index, each complete after a fixed time),
// SpriteText (a text label) and SpriteAnimationPump, which advances the animations on real time
// scaled by its own timeScale. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width;
	public float height;
	bool hidden;

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public virtual void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}

// The animation a sprite is playing; only its number in the sprite's list is kept.
public class UVAnimation
{
	public int index;
}

public class SpriteBase : SpriteRoot
{
	public delegate void AnimCompleteDelegate(SpriteBase sprite);

	// No frames are kept, so every animation plays this many seconds and then counts as complete.
	internal const float AnimLength = 0.5f;

	UVAnimation curAnim;
	internal float animLeft;
	AnimCompleteDelegate animCompleteDelegate;

	public void PlayAnim(int index)
	{
		curAnim = new UVAnimation { index = index };
		animLeft = AnimLength;
		SpriteAnimationPump.Play(this);
	}

	public void StopAnim()
	{
		SpriteAnimationPump.Stop(this);
	}

	public UVAnimation GetCurAnim()
	{
		return curAnim;
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del)
	{
		animCompleteDelegate = del;
	}

	internal void AnimEnded()
	{
		if (animCompleteDelegate != null)
			animCompleteDelegate(this);
	}
}

public class PackedSprite : SpriteBase
{
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	bool hidden;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public Color Color
	{
		get { return color; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}

public class SpriteAnimationPump : MonoBehaviour
{
	public static float timeScale = 1f;

	static SpriteAnimationPump instance;
	readonly List<SpriteBase> playing = new List<SpriteBase>();
	float lastTime;

	internal static void Play(SpriteBase sprite)
	{
		if (instance == null)
			instance = EZAnimator.Spawn<SpriteAnimationPump>("SpriteAnimationPump");
		if (!instance.playing.Contains(sprite))
			instance.playing.Add(sprite);
	}

	internal static void Stop(SpriteBase sprite)
	{
		if (instance != null)
			instance.playing.Remove(sprite);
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
		foreach (SpriteBase sprite in playing.ToArray())
		{
			if (sprite == null)
			{
				playing.Remove(sprite);
				continue;
			}
			sprite.animLeft -= dt;
			if (sprite.animLeft > 0f)
				continue;
			playing.Remove(sprite);
			sprite.AnimEnded();
		}
	}
}
