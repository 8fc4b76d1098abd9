// Stand-in for A* Pathfinding Project's path types (namespace Pathfinding): Path (its nodes, its
// points, error), ABPath (from a start to an end), ConstantPath (the area within a cost of a
// start), FleePath (away from a point) and MultiTargetPath (from a start to each of several
// targets). With no grid to search, each path is the straight line between its points, every
// point on its nearest node (AstarPath.GetNearest); costs are in Int3 units (1000 per world unit).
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

		internal abstract void Calculate(AstarPath graph);

		protected void Trace(AstarPath graph, Vector3 from, Vector3 to)
		{
			path.Clear();
			vectorPath.Clear();
			foreach (Vector3 point in new[] { from, to })
			{
				Node node = graph.GetNearest(point).node;
				path.Add(node);
				vectorPath.Add((Vector3)node.position);
			}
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
			Trace(graph, startPoint, endPoint);
		}
	}

	// A* gives every node within maxGScore of the start; the units here walk the path, so it leads
	// from the start to one point of that area, drawn with UnityEngine.Random (seeded, so runs repeat).
	public class ConstantPath : Path
	{
		public Vector3 startPoint;
		int maxGScore;

		public static ConstantPath Construct(Vector3 start, int maxGScore)
		{
			return new ConstantPath { startPoint = start, maxGScore = maxGScore };
		}

		internal override void Calculate(AstarPath graph)
		{
			float radius = maxGScore / (float)Int3.Precision * (float)Math.Sqrt(UnityEngine.Random.Range(0f, 1f));
			float angle = UnityEngine.Random.Range(0f, 2f * (float)Math.PI);
			Trace(graph, startPoint, startPoint + new Vector3((float)Math.Cos(angle) * radius, 0f, (float)Math.Sin(angle) * radius));
		}
	}

	// Leads searchLength (Int3 units) straight away from the point to avoid, on the ground plane.
	public class FleePath : ABPath
	{
		FleePath(Vector3 start, Vector3 end) : base(start, end) { }

		// The callback is Seeker.StartPath's to give.
		public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback)
		{
			Vector3 away = new Vector3(start.x - avoid.x, 0f, start.z - avoid.z).normalized;
			return new FleePath(start, start + away * (searchLength / (float)Int3.Precision));
		}
	}

	// One path per target (vectorPaths, in the targets' order; with pathsForAll false only the
	// nearest target's); the path itself leads to the nearest target.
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
			int nearest = -1;
			for (int i = 0; i < targets.Length; i++)
				if (nearest < 0 || Vector3.Distance(startPoint, targets[i]) < Vector3.Distance(startPoint, targets[nearest])) nearest = i;
			vectorPaths = new List<Vector3>[targets.Length];
			for (int i = 0; i < targets.Length; i++)
			{
				if (!pathsForAll && i != nearest) continue;
				Trace(graph, startPoint, targets[i]);
				vectorPaths[i] = new List<Vector3>(vectorPath);
			}
			if (nearest >= 0) endPoint = targets[nearest];
			Trace(graph, startPoint, endPoint);
		}
	}
}
