// Stand-in for A* Pathfinding Project's node types (namespace Pathfinding): Int3 (a position in
// thousandths of a world unit, as A* stores node positions), Node, NNInfo (what GetNearest finds)
// and NNConstraint.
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

	public class Node
	{
		public Int3 position;

		internal Node(Int3 position)
		{
			this.position = position;
		}
	}

	public struct NNInfo
	{
		public Node node;
	}

	// Which nodes GetNearest may pick. The stand-in's graph has no unwalkable or separate areas,
	// so both constraints admit every node.
	public class NNConstraint
	{
		public static NNConstraint Default { get { return new NNConstraint(); } }
		public static NNConstraint None { get { return new NNConstraint(); } }
	}
}
