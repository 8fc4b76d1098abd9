// Stand-in for A* Pathfinding Project's path types (namespace Pathfinding): Path (its nodes, its
// points, error), ABPath (from a start to an end), ConstantPath (the area within a cost of a
// start), FleePath (away from a point) and MultiTargetPath (from a start to each of several
// targets), searched on AstarPath's walk grid. A path starts at the walkable node nearest its start
// point and ends at the node nearest its end point among those the start reaches, each within
// AstarPath.maxNearestNodeDistance; when there is none the path fails (error, no nodes). Its
// points are the centres of its nodes; costs are in Int3 units (1000 per world unit).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public abstract class Path
	{
		public bool error;
		public string errorLog = "";
		public List<Node> path = new List<Node>();
		public List<Vector3> vectorPath = new List<Vector3>();

		readonly List<object> claimedBy = new List<object>();

		// A user of the path marks it as in use.
		public void Claim(object o)
		{
			claimedBy.Add(o);
		}

		// That user is done with the path.
		public void Release(object o)
		{
			claimedBy.Remove(o);
		}

		internal abstract void Calculate(AstarPath graph);

		protected void Fail(string log)
		{
			error = true;
			errorLog = log;
			path.Clear();
			vectorPath.Clear();
		}

		// The walkable node nearest the start point, or null after failing.
		protected Node StartNode(AstarPath graph, Vector3 point)
		{
			graph.Refresh();
			Node start = graph.Nearest(point, NNConstraint.Default);
			if (start == null) Fail("Couldn't find a walkable node close to the start point");
			return start;
		}

		// Takes the nodes and points of the way the search (AstarPath.Search) found to end.
		protected void Follow(AstarPath graph, int[] parent, Node end)
		{
			path.Clear();
			for (int i = end.index; i >= 0; i = parent[i]) path.Add(graph[i]);
			path.Reverse();
			vectorPath = path.ConvertAll(node => (Vector3)node.position);
		}
	}

	public class ABPath : Path
	{
		public Vector3 startPoint, endPoint;

		internal ABPath(Vector3 start, Vector3 end)
		{
			startPoint = start;
			endPoint = end;
		}

		internal override void Calculate(AstarPath graph)
		{
			Node start = StartNode(graph, startPoint);
			if (start == null) return;
			Node end = graph.Nearest(endPoint, NNConstraint.InArea(start.area));
			if (end == null)
			{
				Fail("There is no valid path to the target");
				return;
			}
			int[] cost;
			Follow(graph, graph.Search(start, end, int.MaxValue, new List<Node>(), out cost), end);
		}
	}

	// allNodes: every node within maxGScore of the start. The units here walk the path, which leads
	// to one of them drawn with UnityEngine.Random (seeded, so runs repeat).
	public class ConstantPath : Path
	{
		public Vector3 startPoint;
		public List<Node> allNodes = new List<Node>();
		int maxGScore;

		public static ConstantPath Construct(Vector3 start, int maxGScore)
		{
			return new ConstantPath { startPoint = start, maxGScore = maxGScore };
		}

		internal override void Calculate(AstarPath graph)
		{
			Node start = StartNode(graph, startPoint);
			if (start == null) return;
			int[] cost;
			allNodes.Clear();
			int[] parent = graph.Search(start, null, maxGScore, allNodes, out cost);
			Follow(graph, parent, allNodes[UnityEngine.Random.Range(0, allNodes.Count)]);
		}
	}

	// Leads to the node, within searchLength of the start, farthest from the point to avoid (on the
	// ground plane).
	public class FleePath : ABPath
	{
		readonly Vector3 avoid;
		readonly int searchLength;

		FleePath(Vector3 start, Vector3 avoid, int searchLength) : base(start, start)
		{
			this.avoid = avoid;
			this.searchLength = searchLength;
		}

		// The callback is Seeker.StartPath's to give.
		public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback)
		{
			return new FleePath(start, avoid, searchLength);
		}

		internal override void Calculate(AstarPath graph)
		{
			Node start = StartNode(graph, startPoint);
			if (start == null) return;
			List<Node> reached = new List<Node>();
			int[] cost;
			int[] parent = graph.Search(start, null, searchLength, reached, out cost);
			Node far = start;
			foreach (Node node in reached)
				if (Away(node) > Away(far)) far = node;
			endPoint = (Vector3)far.position;
			Follow(graph, parent, far);
		}

		float Away(Node node)
		{
			Vector3 at = (Vector3)node.position;
			return (at.x - avoid.x) * (at.x - avoid.x) + (at.z - avoid.z) * (at.z - avoid.z);
		}
	}

	// One path per target (vectorPaths, in the targets' order, empty for a target that cannot be
	// reached; with pathsForAll false only the nearest target's); the path itself leads to the
	// nearest reachable target. It fails when none can be reached.
	public class MultiTargetPath : ABPath
	{
		public List<Vector3>[] vectorPaths;
		readonly Vector3[] targets;
		readonly bool pathsForAll;

		internal MultiTargetPath(Vector3 start, Vector3[] targets, bool pathsForAll) : base(start, start)
		{
			this.targets = targets;
			this.pathsForAll = pathsForAll;
		}

		internal override void Calculate(AstarPath graph)
		{
			Node start = StartNode(graph, startPoint);
			if (start == null) return;
			int[] cost;
			int[] parent = graph.Search(start, null, int.MaxValue, new List<Node>(), out cost);
			Node[] ends = Array.ConvertAll(targets, target => graph.Nearest(target, NNConstraint.InArea(start.area)));
			int nearest = -1;
			for (int i = 0; i < ends.Length; i++)
				if (ends[i] != null && (nearest < 0 || cost[ends[i].index] < cost[ends[nearest].index])) nearest = i;
			if (nearest < 0)
			{
				Fail("None of the targets can be reached");
				return;
			}
			vectorPaths = new List<Vector3>[targets.Length];
			for (int i = 0; i < targets.Length; i++)
			{
				if (!pathsForAll && i != nearest) continue;
				vectorPaths[i] = new List<Vector3>();
				if (ends[i] == null) continue;
				Follow(graph, parent, ends[i]);
				vectorPaths[i] = vectorPath;
			}
			endPoint = targets[nearest];
			Follow(graph, parent, ends[nearest]);
		}
	}
}
