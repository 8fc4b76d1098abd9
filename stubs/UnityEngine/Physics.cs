// Stand-in for Unity's colliders: Collider with its enabled switch and BoxCollider's box. There
// is no physics; the switch and the box are kept for whoever reads them.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}
}
