// Stand-in for A* Pathfinding Project's DynamicGridObstacle: an object whose collider blocks the
// walk grid (AstarPath.cs). While the component is enabled on an active object it is on the list
// the grid reads; the grid itself notices a collider switched on or off, moved or scaled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicGridObstacle : MonoBehaviour
{
	internal static readonly List<DynamicGridObstacle> live = new List<DynamicGridObstacle>();

	void OnEnable()
	{
		live.Add(this);
	}

	void OnDisable()
	{
		live.Remove(this);
	}

	// The ground-plane box its collider covers: a BoxCollider's (center, size), another collider a
	// unit box, scaled by localScale and placed at transform.position (rotation not counted). False
	// when there is no collider, it is off, or the box lies wholly more than `height` from y = 0.
	internal bool Footprint(float height, out float x0, out float x1, out float z0, out float z1)
	{
		Collider collider = GetComponent<Collider>();
		BoxCollider box = collider as BoxCollider;
		Vector3 center = box != null ? box.center : Vector3.zero, size = box != null ? box.size : new Vector3(1f, 1f, 1f);
		Vector3 scale = transform.localScale, at = transform.position;
		float cx = at.x + center.x * scale.x, cy = at.y + center.y * scale.y, cz = at.z + center.z * scale.z;
		float hx = Math.Abs(size.x * scale.x) / 2f, hy = Math.Abs(size.y * scale.y) / 2f, hz = Math.Abs(size.z * scale.z) / 2f;
		x0 = cx - hx;
		x1 = cx + hx;
		z0 = cz - hz;
		z1 = cz + hz;
		return collider != null && collider.enabled && cy - hy <= height && cy + hy >= -height;
	}
}
