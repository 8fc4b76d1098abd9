// Stand-in for Unity's colliders and rigidbodies: Collider with its enabled switch and isTrigger,
// BoxCollider's box, CharacterController's radius, and Rigidbody as a plain marker. There are no
// dynamics (nothing falls, pushes or collides); the only physics is the trigger pass in Triggers.cs.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	// A walking unit's collider and body (what the real AIPath moves): a circle of radius on the ground.
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
	}

	// Marks its object and the colliders under it as one moving body, which trigger events need.
	public class Rigidbody : Component
	{
	}
}
