// Stands in for the A* Pathfinding Project's graph queries (AstarPath.active.GetNearest, GraphNode, Int3,
// PathUtilities.BFS) over a plain grid of walkable nodes, one world unit apart, with no obstacles scanned.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class AstarPath : MonoBehaviour
	{
		public static AstarPath active;

		void Awake()
		{
			active = this;
		}

		public NNInfo GetNearest(Vector3 position)
		{
			return new NNInfo(new GraphNode(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y)));
		}
	}

	public struct NNInfo
	{
		public readonly GraphNode node;

		internal NNInfo(GraphNode node)
		{
			this.node = node;
		}
	}

	public struct Int3
	{
		public int x;
		public int y;
		public int z;

		// Node positions are kept in thousandths of a world unit.
		public static explicit operator Vector3(Int3 p)
		{
			return new Vector3(p.x * 0.001f, p.y * 0.001f, p.z * 0.001f);
		}
	}

	public class GraphNode
	{
		internal readonly int gridX;
		internal readonly int gridY;

		internal GraphNode(int gridX, int gridY)
		{
			this.gridX = gridX;
			this.gridY = gridY;
			position = new Int3 { x = gridX * 1000, y = gridY * 1000, z = 0 };
		}

		public Int3 position;
		public bool Walkable { get { return true; } }
	}

	public static class PathUtilities
	{
		// The nodes reachable from seed in at most depth steps between neighbouring grid nodes (four directions).
		public static List<GraphNode> BFS(GraphNode seed, int depth)
		{
			List<GraphNode> found = new List<GraphNode>();
			for (int dx = -depth; dx <= depth; dx++)
			{
				int rest = depth - System.Math.Abs(dx);
				for (int dy = -rest; dy <= rest; dy++)
					found.Add(new GraphNode(seed.gridX + dx, seed.gridY + dy));
			}
			return found;
		}
	}
}

namespace Pathfinding.Util
{
	// Only imported by the game; the namespace must exist.
	internal static class NamespaceMarker
	{
	}
}
