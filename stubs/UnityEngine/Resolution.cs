// Stand-in for Unity's UnityEngine.Resolution: one display mode's size in pixels.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
