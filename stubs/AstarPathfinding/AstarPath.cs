// Stand-in for A* Pathfinding Project's AstarPath: the scene's pathfinding object
// (AstarPath.active, set in Awake). There is no grid: every point is walkable and the nearest
// node of a point is the node at that point (rounded to Int3), made when first asked for and
// kept until the next Scan.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	// How far GetNearest may look for a node; the callers set it, and with a node at every point
	// the nearest one is always at distance 0.
	public float maxNearestNodeDistance = 100f;

	readonly Dictionary<Int3, Node> nodes = new Dictionary<Int3, Node>();

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (ReferenceEquals(active, this)) active = null;
	}

	// Rebuilds the graph: the nodes handed out so far are forgotten.
	public void Scan()
	{
		nodes.Clear();
	}

	public NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
	{
		Int3 key = (Int3)position;
		Node node;
		if (!nodes.TryGetValue(key, out node)) nodes[key] = node = new Node(key);
		return new NNInfo { node = node };
	}
}
