// Stand-in for ex2D's exSprite (global namespace): a sprite drawn by its MeshRenderer (whose
// material the callers give a texture), tinted by `color`. Nothing is drawn; the sprite logs what a
// player would see: "[render] <name> visible" when its alpha leaves 0, "... fully shown" when it
// reaches 1 and "... hidden" when it comes back to 0.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class exSprite : MonoBehaviour
{
	Color tint = new Color(1f, 1f, 1f, 1f);
	// What a scene sets up before it is shown is not logged.
	bool awake;

	void Awake()
	{
		awake = true;
	}

	public Color color
	{
		get { return tint; }
		set
		{
			float before = tint.a;
			tint = value;
			if (!awake) return;
			if (value.a >= 1f && before < 1f) Engine.Output("[render] " + name + " fully shown");
			else if (value.a > 0f && before <= 0f) Engine.Output("[render] " + name + " visible");
			else if (value.a <= 0f && before > 0f) Engine.Output("[render] " + name + " hidden");
		}
	}
}
