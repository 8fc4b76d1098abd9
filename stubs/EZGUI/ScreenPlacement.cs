// Stand-in for EZ GUI's EZScreenPlacement: keeps an object at a pixel offset from a screen edge
// or corner (UI units are pixels, origin at the screen centre); DoMirror places it again for the
// current screen size.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
	public enum HORIZONTAL_ALIGN { SCREEN_CENTER, SCREEN_LEFT, SCREEN_RIGHT }
	public enum VERTICAL_ALIGN { SCREEN_CENTER, SCREEN_TOP, SCREEN_BOTTOM }

	public Vector3 screenPos;
	public HORIZONTAL_ALIGN horizontal;
	public VERTICAL_ALIGN vertical;

	public void DoMirror()
	{
		float x = horizontal == HORIZONTAL_ALIGN.SCREEN_LEFT ? -Screen.width / 2f
			: horizontal == HORIZONTAL_ALIGN.SCREEN_RIGHT ? Screen.width / 2f : 0f;
		float y = vertical == VERTICAL_ALIGN.SCREEN_BOTTOM ? -Screen.height / 2f
			: vertical == VERTICAL_ALIGN.SCREEN_TOP ? Screen.height / 2f : 0f;
		transform.localPosition = new Vector3(x + screenPos.x, y + screenPos.y, screenPos.z);
	}
}
