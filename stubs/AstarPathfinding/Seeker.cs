// Stand-in for A* Pathfinding Project's Seeker: the component a unit asks for paths. A path is
// searched when started (on AstarPath.active's grid; an error when the scene has none or no way is
// found) and handed over on the next frame, as A* does: first to the callback given, then to the
// unit's AIPath (its OnPathComplete), whoever started the path.
using System.Collections;
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public StartEndModifier startEndModifier;

	public Path GetNewPath(Vector3 start, Vector3 end)
	{
		return new ABPath(start, end);
	}

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
	{
		return StartPath(GetNewPath(start, end), callback);
	}

	public MultiTargetPath StartMultiTargetPath(Vector3 start, Vector3[] endPoints, bool pathsForAll, OnPathDelegate callback)
	{
		MultiTargetPath p = new MultiTargetPath(start, endPoints, pathsForAll);
		StartPath(p, callback);
		return p;
	}

	public Path StartPath(Path p, OnPathDelegate callback)
	{
		if (AstarPath.active == null)
		{
			p.error = true;
			p.errorLog = "No AstarPath object found in the scene";
		}
		else
		{
			p.Calculate(AstarPath.active);
			if (p is ABPath && !p.error) startEndModifier.Apply((ABPath)p);
		}
		StartCoroutine(Deliver(p, callback));
		return p;
	}

	IEnumerator Deliver(Path p, OnPathDelegate callback)
	{
		yield return null;
		if (callback != null) callback(p);
		AIPath ai = GetComponent<AIPath>();
		if (ai != null && ai.enabled) ai.OnPathComplete(p);
	}
}

// Where a path's first and last points lie: on the node (ClosestOnNode, A*'s default) or exactly
// at the point asked for (Original). A struct, so each Seeker (and each copy Instantiate makes)
// has its own settings.
public struct StartEndModifier
{
	public enum Exactness { ClosestOnNode, Original }

	public Exactness exactStartPoint, exactEndPoint;

	internal void Apply(ABPath p)
	{
		if (exactStartPoint == Exactness.Original) p.vectorPath[0] = p.startPoint;
		if (exactEndPoint == Exactness.Original) p.vectorPath[p.vectorPath.Count - 1] = p.endPoint;
	}
}
