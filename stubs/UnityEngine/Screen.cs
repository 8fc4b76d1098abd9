// Stand-in for Unity's UnityEngine.Screen: the one display is Engine.DisplayWidth x DisplayHeight;
// the game window starts full screen at the display size and SetResolution changes it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		static int w, h;

		public static int width => w > 0 ? w : Engine.DisplayWidth;
		public static int height => h > 0 ? h : Engine.DisplayHeight;
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static Resolution currentResolution => new Resolution { width = Engine.DisplayWidth, height = Engine.DisplayHeight };

		// The common landscape modes that fit the display, smallest first, and the display's own.
		public static Resolution[] resolutions
		{
			get
			{
				var list = new List<Resolution>();
				int[] modes = { 800, 600, 1024, 768, 1280, 720, 1280, 800, 1280, 1024, 1360, 768, 1366, 768, 1440, 900, 1600, 900, 1680, 1050, 1920, 1080, 1920, 1200, 2560, 1440 };
				for (int i = 0; i < modes.Length; i += 2)
					if (modes[i] <= Engine.DisplayWidth && modes[i + 1] <= Engine.DisplayHeight && (modes[i] != Engine.DisplayWidth || modes[i + 1] != Engine.DisplayHeight))
						list.Add(new Resolution { width = modes[i], height = modes[i + 1] });
				list.Add(currentResolution);
				return list.ToArray();
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			w = width;
			h = height;
			fullScreen = fullscreen;
			Engine.Output?.Invoke("[unity] screen " + width + "x" + height + (fullscreen ? " full screen" : " windowed"));
		}

		internal static void Reset()
		{
			w = h = 0;
			fullScreen = showCursor = true;
		}
	}
}
