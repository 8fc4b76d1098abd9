// Stand-in for Unity's UnityEngine.Mathf: the float and int helpers the game calls.
namespace UnityEngine
{
	public static class Mathf
	{
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
	}
}
