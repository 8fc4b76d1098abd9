// Stand-in for Unity's UnityEngine.Input, fed by the host: a key press or mouse click injected
// between frames is "down" during the next frame and "up" the frame after.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// Keys by KeyCode number; mouse button b as -1 - b.
		static HashSet<int> queued = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) => down.Contains((int)key);
		public static bool GetKeyDown(KeyCode key) => down.Contains((int)key);
		public static bool GetKeyUp(KeyCode key) => up.Contains((int)key);
		public static bool GetMouseButtonDown(int button) => down.Contains(-1 - button);
		public static bool GetMouseButtonUp(int button) => up.Contains(-1 - button);

		public static void PressKey(KeyCode key) => queued.Add((int)key);
		public static void ClickMouse(int button) => queued.Add(-1 - button);
		public static void SetMousePosition(Vector3 position) => mousePosition = position;

		internal static void NextFrame()
		{
			up = down;
			down = queued;
			queued = new HashSet<int>();
		}

		internal static void Reset()
		{
			queued.Clear();
			down.Clear();
			up.Clear();
			mousePosition = default(Vector3);
		}
	}
}
