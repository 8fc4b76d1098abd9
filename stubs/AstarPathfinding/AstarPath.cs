// Stand-in for A* Pathfinding Project's AstarPath: the scene's pathfinding object (AstarPath.active,
// set in Awake) and its one graph, a walk grid over the ground plane (x, z; y is height): a node
// every nodeSize world units from (minX, minZ) to (maxX, maxZ), at y = 0. A node is unwalkable
// when its cell is covered by the collider of a live DynamicGridObstacle; walkable nodes that
// reach each other share an area. The grid is built on Scan, and again before any query when the
// obstacles are not as they were (one switched on or off, its collider switched, moved or scaled),
// as the plug-in's DynamicGridObstacle updates the graph by itself.
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	// The grid, in world units; the level layouts (e.g. level 1's, x from -400 to 300) fit well inside.
	public float minX = -1000f, maxX = 1000f, minZ = -1000f, maxZ = 1000f, nodeSize = 10f;

	// A collider blocks only if its box comes within this height of the ground: the game parks
	// objects 1000 units up or down to take them off the stage.
	public float collisionHeight = 100f;

	// How far (on the ground plane) a constrained GetNearest, and a path for its start and end,
	// may look for a node; the callers set it.
	public float maxNearestNodeDistance = 100f;

	Node[] nodes = new Node[0];
	int width, depth;
	List<float> builtWith;

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (ReferenceEquals(active, this)) active = null;
	}

	public void Scan()
	{
		builtWith = null;
		Refresh();
	}

	public NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
	{
		Refresh();
		return new NNInfo { node = Nearest(position, constraint ?? NNConstraint.None) };
	}

	// Rebuilds the grid if the bounds or the obstacles' footprints are not those it was built with.
	internal void Refresh()
	{
		List<float> now = new List<float> { minX, maxX, minZ, maxZ, nodeSize, collisionHeight };
		foreach (DynamicGridObstacle obstacle in DynamicGridObstacle.live)
		{
			float x0, x1, z0, z1;
			if (obstacle.Footprint(collisionHeight, out x0, out x1, out z0, out z1)) now.AddRange(new[] { x0, x1, z0, z1 });
		}
		if (builtWith != null && builtWith.SequenceEqual(now)) return;
		builtWith = now;
		width = Math.Max(1, (int)Math.Floor((maxX - minX) / nodeSize) + 1);
		depth = Math.Max(1, (int)Math.Floor((maxZ - minZ) / nodeSize) + 1);
		nodes = new Node[width * depth];
		for (int i = 0; i < nodes.Length; i++)
			nodes[i] = new Node((Int3)new Vector3(minX + i % width * nodeSize, 0f, minZ + i / width * nodeSize), i) { walkable = true };
		// A box blocks every cell it overlaps (a cell reaches half a node from its node).
		for (int k = 6; k < now.Count; k += 4)
			for (int x = Math.Max(0, (int)Math.Floor((now[k] - minX) / nodeSize - 0.5f) + 1); x < width && x < (now[k + 1] - minX) / nodeSize + 0.5f; x++)
				for (int z = Math.Max(0, (int)Math.Floor((now[k + 2] - minZ) / nodeSize - 0.5f) + 1); z < depth && z < (now[k + 3] - minZ) / nodeSize + 0.5f; z++)
					nodes[x + z * width].walkable = false;
		// Areas: each walkable node not yet in one starts the next, filled over straight steps
		// (a diagonal step needs both straight ones beside it, so it joins nothing more).
		int area = 0;
		Stack<int> todo = new Stack<int>();
		foreach (Node seed in nodes)
		{
			if (!seed.walkable || seed.area != 0) continue;
			seed.area = ++area;
			todo.Push(seed.index);
			while (todo.Count > 0)
			{
				int i = todo.Pop(), x = i % width, z = i / width;
				foreach (int j in new[] { Index(x - 1, z), Index(x + 1, z), Index(x, z - 1), Index(x, z + 1) })
					if (j >= 0 && nodes[j].walkable && nodes[j].area == 0)
					{
						nodes[j].area = area;
						todo.Push(j);
					}
			}
		}
	}

	int Index(int x, int z)
	{
		return x < 0 || z < 0 || x >= width || z >= depth ? -1 : x + z * width;
	}

	bool Walkable(int x, int z)
	{
		int i = Index(x, z);
		return i >= 0 && nodes[i].walkable;
	}

	// The node nearest to p on the ground plane that the constraint admits (ties: the first found),
	// looking ring by ring around p's cell; unconstrained, the node of p's cell (clamped to the grid).
	internal Node Nearest(Vector3 p, NNConstraint constraint)
	{
		int cx = Math.Min(width - 1, Math.Max(0, (int)Math.Round((p.x - minX) / nodeSize)));
		int cz = Math.Min(depth - 1, Math.Max(0, (int)Math.Round((p.z - minZ) / nodeSize)));
		if (!constraint.constrains) return nodes[cx + cz * width];
		Node best = null;
		float bestDistance = maxNearestNodeDistance;
		for (int k = 0; k < width + depth && (k - 0.5f) * nodeSize <= bestDistance; k++)
			for (int x = cx - k; x <= cx + k; x++)
				for (int z = cz - k; z <= cz + k; z += x == cx - k || x == cx + k ? 1 : 2 * k)
				{
					int i = Index(x, z);
					if (i < 0 || !constraint.Suitable(nodes[i])) continue;
					Vector3 at = (Vector3)nodes[i].position;
					float distance = (float)Math.Sqrt((at.x - p.x) * (at.x - p.x) + (at.z - p.z) * (at.z - p.z));
					if (best == null ? distance <= bestDistance : distance < bestDistance)
					{
						best = nodes[i];
						bestDistance = distance;
					}
				}
		return best;
	}

	// Settles walkable nodes from start in order of cost (Int3 units, 1000 a world unit), none
	// dearer than maxCost: A* towards goal when one is given (it stops there), else every one
	// (Dijkstra). Steps go to the 8 neighbours, a diagonal one only when both straight steps beside
	// it are walkable (no corner cutting). Fills settled in order; gives each node's parent (-1: none).
	internal int[] Search(Node start, Node goal, int maxCost, List<Node> settled, out int[] cost)
	{
		int straight = (int)Math.Round(nodeSize * Int3.Precision), diagonal = (int)Math.Round(nodeSize * Int3.Precision * Math.Sqrt(2.0));
		int[] parent = new int[nodes.Length], g = new int[nodes.Length];
		bool[] closed = new bool[nodes.Length];
		for (int i = 0; i < nodes.Length; i++)
		{
			parent[i] = -1;
			g[i] = int.MaxValue;
		}
		Func<int, long> estimate = i =>
		{
			if (goal == null) return 0;
			int dx = Math.Abs(i % width - goal.index % width), dz = Math.Abs(i / width - goal.index / width);
			return (long)straight * Math.Abs(dx - dz) + (long)diagonal * Math.Min(dx, dz);
		};
		PriorityQueue<int, long> open = new PriorityQueue<int, long>();
		g[start.index] = 0;
		open.Enqueue(start.index, estimate(start.index));
		int current;
		long priority;
		while (open.TryDequeue(out current, out priority))
		{
			if (closed[current]) continue;
			closed[current] = true;
			settled.Add(nodes[current]);
			if (goal != null && current == goal.index) break;
			int x = current % width, z = current / width;
			for (int dx = -1; dx <= 1; dx++)
				for (int dz = -1; dz <= 1; dz++)
				{
					if ((dx == 0 && dz == 0) || !Walkable(x + dx, z + dz)) continue;
					if (dx != 0 && dz != 0 && (!Walkable(x + dx, z) || !Walkable(x, z + dz))) continue;
					int next = Index(x + dx, z + dz), step = g[current] + (dx != 0 && dz != 0 ? diagonal : straight);
					if (step > maxCost || step >= g[next]) continue;
					g[next] = step;
					parent[next] = current;
					open.Enqueue(next, step + estimate(next));
				}
		}
		cost = g;
		return parent;
	}

	internal Node this[int index]
	{
		get { return nodes[index]; }
	}
}
