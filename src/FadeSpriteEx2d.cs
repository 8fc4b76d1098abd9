/*
 * Fades an ex2D sprite's color over a duration after a delay. Do fills a new instance and hands it
 * to Ex2dAnimator.AddAnimation. The overridden Begin, Animate and Finish steps then do the work:
 * Begin takes the sprite's current color as the start in To mode, Animate blends each channel
 * through the interpolator, and Finish writes the end color.
 */
using UnityEngine;

/// <summary>
/// Fades the color of an ex2D sprite, called like EZ GUI's FadeSprite.Do. In To mode the start is
/// the sprite's color when the fade begins, after its delay.
/// </summary>
public class FadeSpriteEx2d : Ex2dAnimation {
	
	protected exSprite sprite;
	protected Color start;
	protected Color end;
	
	/// <summary>
	/// This overload passes dest as both begin and end. In any mode but To the start therefore
	/// equals the end, and the sprite holds dest for the whole fade.
	/// </summary>
	public static FadeSpriteEx2d Do(exSprite sprite, ANIM_MODE mode, Color dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del) {
		return Do(sprite, mode, dest, dest, interp, dur, delay, startDel, del);
	}
	
	public static FadeSpriteEx2d Do(exSprite sprite, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del) {
		FadeSpriteEx2d anim = new FadeSpriteEx2d();
		anim.sprite = sprite;
		anim.mode = mode;
		anim.start = begin;
		anim.end = dest;
		anim.interpolator = interp;
		anim.duration = dur;
		anim.delay = delay;
		anim.startDelegate = startDel;
		anim.finishDelegate = del;
		
		Ex2dAnimator.AddAnimation(anim);
		return anim;
	}
	
	public override Object GetSubject() {
		return sprite;
	}
	
	protected override void Begin() {
		if(mode == ANIM_MODE.To) {
			start = sprite.color;
		}
	}
	
	protected override void Animate(float time) {
		// Each channel goes through interpolator(time, start, change, duration). With linear,
		// start.a 0, end.a 1 and time at half the duration, alpha comes out as 0.5.
		sprite.color = new Color(interpolator(time, start.r, end.r - start.r, duration),
		                         interpolator(time, start.g, end.g - start.g, duration),
		                         interpolator(time, start.b, end.b - start.b, duration),
		                         interpolator(time, start.a, end.a - start.a, duration));
	}
	
	protected override void Finish() {
		// Setting end outright makes the sprite land exactly on the end color, whatever value the
		// interpolator gave on the last frame.
		sprite.color = end;
	}
}
