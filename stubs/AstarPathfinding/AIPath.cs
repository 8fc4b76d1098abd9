// Stand-in for A* Pathfinding Project's AIPath: moves its unit along the last path its Seeker
// found (OnPathComplete), on the ground plane (x, z) at `speed` units per second while canMove,
// turning towards where it heads; a waypoint within pickNextWaypointDist (or within one frame's
// step) gives way to the next, and within endReachedDistance of the end the unit has arrived
// (OnTargetReached, once). With a target set it searches a path there every repathRate seconds
// while canSearch.
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(Seeker))]
public class AIPath : MonoBehaviour
{
	public Transform target;
	public float repathRate = 0.5f;
	public bool canSearch = true;
	public bool canMove = true;
	public float speed = 3f;
	public float turningSpeed = 5f;
	public float endReachedDistance = 0.2f;
	public float pickNextWaypointDist = 2f;
	public bool closestOnPathCheck = true;

	protected Path path;
	protected int currentWaypointIndex;
	protected bool targetReached;
	protected bool canSearchAgain = true;
	protected Vector3 targetDirection;

	protected virtual void Start()
	{
		StartCoroutine(RepeatSearchPath());
	}

	IEnumerator RepeatSearchPath()
	{
		while (true)
		{
			if (canSearch && canSearchAgain && target != null) SearchPath();
			yield return new WaitForSeconds(repathRate);
		}
	}

	public virtual void SearchPath()
	{
		canSearchAgain = false;
		GetComponent<Seeker>().StartPath(GetFeetPosition(), target.position);
	}

	public virtual void OnPathComplete(Path p)
	{
		path = p;
		currentWaypointIndex = 0;
		targetReached = false;
		canSearchAgain = true;
	}

	// The unit has arrived: the finished path steers it no more.
	public virtual void OnTargetReached()
	{
		path = null;
	}

	public virtual void Update()
	{
		if (!canMove) return;
		Vector3 velocity = CalculateVelocity(GetFeetPosition());
		if (targetDirection != Vector3.zero) RotateTowards(targetDirection);
		transform.Translate(velocity * Time.deltaTime, Space.World);
	}

	public virtual Vector3 GetFeetPosition()
	{
		return transform.position;
	}

	// The velocity that takes a unit at currentPosition along the path; the path's first point is
	// where the unit started, so the first waypoint headed for is the second.
	protected Vector3 CalculateVelocity(Vector3 currentPosition)
	{
		if (path == null || path.vectorPath.Count == 0)
		{
			targetDirection = Vector3.zero;
			return Vector3.zero;
		}
		List<Vector3> points = path.vectorPath;
		int last = points.Count - 1;
		currentWaypointIndex = Math.Min(Math.Max(currentWaypointIndex, 1), last);
		// The points lie a grid cell apart: one within this frame's step gives way too, so a fast
		// unit does not step past it and back.
		float reach = Math.Max(pickNextWaypointDist, speed * Time.deltaTime);
		while (currentWaypointIndex < last && Flat(points[currentWaypointIndex] - currentPosition).magnitude < reach)
			currentWaypointIndex++;
		Vector3 dir = Flat(points[currentWaypointIndex] - currentPosition);
		float distance = dir.magnitude;
		targetDirection = dir;
		if (currentWaypointIndex == last && distance <= endReachedDistance)
		{
			if (!targetReached)
			{
				targetReached = true;
				OnTargetReached();
			}
			return Vector3.zero;
		}
		float pace = speed;
		// Near the end no frame carries the unit more than half the way left, so it cannot
		// overshoot the end back and forth.
		if (currentWaypointIndex == last && Time.deltaTime > 0f) pace = Math.Min(pace, distance / (2f * Time.deltaTime));
		return dir.normalized * pace;
	}

	// Turns about the vertical axis towards dir, each frame by turningSpeed * deltaTime of the turn left.
	protected virtual void RotateTowards(Vector3 dir)
	{
		Vector3 euler = transform.eulerAngles;
		float heading = (float)(Math.Atan2(dir.x, dir.z) * 180.0 / Math.PI);
		float turn = ((heading - euler.y) % 360f + 540f) % 360f - 180f;
		euler.y += turn * Math.Min(1f, turningSpeed * Time.deltaTime);
		transform.eulerAngles = euler;
	}

	static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}
}
