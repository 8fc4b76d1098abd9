// Stand-in for Unity's physics trigger events (the stand-in's own class, not Unity API). Once a
// frame, after Update, the Invoke timers and the coroutines and before LateUpdate (Unity runs its
// physics before Update), every pair of enabled colliders on active objects is tested when one of
// them is a trigger (isTrigger) and one belongs to a moving body: a CharacterController, or a
// Rigidbody on the collider's object or an ancestor (Unity's attached rigidbody). Colliders of the
// same object or body are not paired. Overlap is on the ground plane (x, z): a BoxCollider's
// footprint is the axis-aligned bounds of its box (center and size times the lossy scale, turned
// by the rotation, at the position), a CharacterController's is a circle (radius times the larger
// of the x and z scales), a bare Collider's a point; touching edges do not overlap.
// OnTriggerEnter goes out when a pair starts overlapping, OnTriggerStay in each later frame while
// it overlaps, OnTriggerExit when it stops or the pair no longer counts (a collider disabled, an
// object deactivated, the trigger flag or the body gone); a destroyed collider's pairs end with no
// Exit, as in Unity. Each message goes to every MonoBehaviour on both objects by SendMessage (by
// name, any visibility), each getting the other's collider: Exits first, then Enters and Stays in
// collider creation order, so runs are reproducible.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Triggers
	{
		struct Part
		{
			internal Collider c;
			internal object body;
			internal float x, z, hx, hz, r;
		}

		// The scene's colliders and bodies (Rigidbody, CharacterController), in creation order.
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Component> bodies = new List<Component>();
		static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touchingSet = new HashSet<(Collider, Collider)>();

		internal static void Add(Component c)
		{
			if (c is Collider collider) colliders.Add(collider);
			if (c is Rigidbody || c is CharacterController) bodies.Add(c);
		}

		internal static void Reset()
		{
			colliders.Clear();
			bodies.Clear();
			touching.Clear();
			touchingSet.Clear();
		}

		internal static void Pass()
		{
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			if (bodies.Count == 0 && touching.Count == 0) return;
			var owners = new Dictionary<GameObject, Component>();
			foreach (Component b in bodies)
				if (b is Rigidbody && !owners.ContainsKey(b.gameObject)) owners[b.gameObject] = b;
			var parts = new List<Part>();
			foreach (Collider c in colliders)
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				object body = Body(c, owners);
				if (body != null || c.isTrigger) parts.Add(Footprint(c, body));
			}
			var now = new List<(Collider, Collider)>();
			for (int i = 0; i < parts.Count; i++)
				for (int j = i + 1; j < parts.Count; j++)
				{
					Part a = parts[i], b = parts[j];
					if ((a.c.isTrigger || b.c.isTrigger) && (a.body != null || b.body != null)
						&& (a.body == null || a.body != b.body) && a.c.gameObject != b.c.gameObject && Overlap(a, b))
						now.Add((a.c, b.c));
				}
			var nowSet = new HashSet<(Collider, Collider)>(now);
			foreach (var (a, b) in touching)
				if (!a.destroyed && !b.destroyed && !nowSet.Contains((a, b))) Send("OnTriggerExit", a, b);
			foreach (var (a, b) in now) Send(touchingSet.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
			touching = now;
			touchingSet = nowSet;
		}

		static object Body(Collider c, Dictionary<GameObject, Component> owners)
		{
			if (c is CharacterController) return c;
			for (Transform t = c.transform; t != null; t = t.parent)
				if (owners.TryGetValue(t.gameObject, out Component body)) return body;
			return null;
		}

		static Part Footprint(Collider c, object body)
		{
			Transform t = c.transform;
			Vector3 s = t.localScale;
			for (Transform p = t.parent; p != null; p = p.parent)
				s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
			Quaternion q = t.rotation;
			var box = c as BoxCollider;
			var controller = c as CharacterController;
			Vector3 center = box != null ? box.center : controller != null ? controller.center : Vector3.zero;
			Vector3 w = t.position + q * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			var part = new Part { c = c, body = body, x = w.x, z = w.z };
			if (box != null)
			{
				Vector3 ax = q * new Vector3(box.size.x * s.x / 2f, 0f, 0f);
				Vector3 ay = q * new Vector3(0f, box.size.y * s.y / 2f, 0f);
				Vector3 az = q * new Vector3(0f, 0f, box.size.z * s.z / 2f);
				part.hx = Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x);
				part.hz = Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z);
			}
			else if (controller != null)
				part.r = controller.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			return part;
		}

		// The gap between the two boxes grown by the sum of the radii (a Minkowski sum).
		static bool Overlap(Part a, Part b)
		{
			float gx = Math.Abs(a.x - b.x) - a.hx - b.hx, gz = Math.Abs(a.z - b.z) - a.hz - b.hz, r = a.r + b.r;
			if (r <= 0f) return gx < 0f && gz < 0f;
			gx = Math.Max(gx, 0f);
			gz = Math.Max(gz, 0f);
			return gx * gx + gz * gz < r * r;
		}

		static void Send(string message, Collider a, Collider b)
		{
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
