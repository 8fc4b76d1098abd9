// Stand-in for A* Pathfinding Project's node types (namespace Pathfinding): Int3 (a position in
// thousandths of a world unit, as A* stores node positions), Node (a cell of AstarPath's walk grid),
// NNInfo (what GetNearest finds) and NNConstraint (which nodes GetNearest may pick).
using System;
using UnityEngine;

namespace Pathfinding
{
	public struct Int3
	{
		public const int Precision = 1000;

		public int x, y, z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static explicit operator Int3(Vector3 v)
		{
			return new Int3((int)Math.Round(v.x * Precision), (int)Math.Round(v.y * Precision), (int)Math.Round(v.z * Precision));
		}

		public static explicit operator Vector3(Int3 i)
		{
			return new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
		}
	}

	// A grid cell: its centre, whether units may stand there, and its area (the number shared by the
	// walkable nodes that reach each other; 0 when unwalkable).
	public class Node
	{
		public readonly Int3 position;
		public bool walkable { get; internal set; }
		public int area { get; internal set; }
		internal readonly int index;

		internal Node(Int3 position, int index)
		{
			this.position = position;
			this.index = index;
		}
	}

	public struct NNInfo
	{
		public Node node;
	}

	// Default: only a walkable node, within AstarPath.maxNearestNodeDistance of the point (none
	// found gives a null node). None: the grid node nearest the point, whatever it is.
	public class NNConstraint
	{
		public bool constrainWalkability, walkable, constrainArea;
		public int area;

		public static NNConstraint Default { get { return new NNConstraint { constrainWalkability = true, walkable = true }; } }
		public static NNConstraint None { get { return new NNConstraint(); } }

		internal static NNConstraint InArea(int area)
		{
			return new NNConstraint { constrainWalkability = true, walkable = true, constrainArea = true, area = area };
		}

		internal bool constrains { get { return constrainWalkability || constrainArea; } }

		internal bool Suitable(Node node)
		{
			return (!constrainWalkability || node.walkable == walkable) && (!constrainArea || node.area == area);
		}
	}
}
