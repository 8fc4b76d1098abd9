// Stand-in for A* Pathfinding Project's DynamicGridObstacle: marks an object whose collider blocks
// the graph; the callers switch it on and off (enabled) and move it. The stand-in's graph has no
// blocked nodes (AstarPath.cs), so the marker carries nothing more.
using UnityEngine;

public class DynamicGridObstacle : MonoBehaviour
{
}
