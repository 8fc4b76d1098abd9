/*
 * Extends the A* Pathfinding AIPath mover so that reaching a target advances the character's state
 * machine, and movement uses a different clock for each character type. On arrival, a substring of
 * the GameObject name and the CharacterBehavior status pick the follow-up, which is mostly a
 * SendMessage to this object. OnPathComplete accepts ABPath and ConstantPath results, claiming the
 * new path and releasing the old one. Update then moves the transform by the velocity AIPath
 * computes.
 */
using UnityEngine;
using System;
using Pathfinding;
using Pathfinding.Util;

[RequireComponent(typeof(CharacterBehavior))]
public class AIPathMod : AIPath {

	public override void OnTargetReached()
	{
		// The base handler runs first. Names are then tested in the order Worker, Wizard, Goblin,
		// Witch, Troll, so a name matching several takes the first branch, and a status with no
		// branch for that type does nothing.
		base.OnTargetReached();
		if(gameObject.name.Contains("Worker"))
		{
			if(GetComponent<CharacterBehavior>().charStatus == CharStatus.Idle)
			{
				// SendMessage calls the named method on every script on this GameObject, and with
				// default options Unity logs an error if none has it.
				GetComponent<CharacterBehavior>().SendMessage("IdleStop");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.Returning)
			{
				GetComponent<CharacterBehavior>().SendMessage("AddResourcesToInterface");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.ProcessingResource)
			{
				GetComponent<CharacterBehavior>().SendMessage("EnterProcessingStatus");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.FleeToTrapped)
			{
				// GetComponent returns null when TeleportBehave is absent, so a Worker reaching
				// this branch needs that component; the counter is cleared before the trapped
				// state is set.
				GetComponent<TeleportBehave>().countTeleport = 0;
				GetComponent<CharacterBehavior>().SetCharacterTrapped();
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.FleeToIdle)
			{
				// Setting Returning before sending the worker home makes its next arrival take the
				// Returning branch and call AddResourcesToInterface.
				GetComponent<CharacterBehavior>().charStatus = CharStatus.Returning;
				GetComponent<CharacterBehavior>().GoBackToHouse();
			}
		}
		else if(gameObject.name.Contains("Wizard"))
		{
			if(GetComponent<CharacterBehavior>().charStatus == CharStatus.Idle)
			{
				GetComponent<CharacterBehavior>().SendMessage("IdleStop");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.ProcessingResource) //<-- Wizard
			{
				GetComponent<CharacterBehavior>().SendMessage("EnterProcessingStatus");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.Returning)
			{
				// Wizards go straight to Idle after Returning or FleeToIdle rather than delivering
				// anything.
				GetComponent<CharacterBehavior>().charStatus = CharStatus.Idle;
				GetComponent<CharacterBehavior>().SendMessage("IdleStop");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.FleeToTrapped)
			{
				GetComponent<CharacterBehavior>().SetCharacterTrapped();
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.FleeToIdle)
			{
				GetComponent<CharacterBehavior>().charStatus = CharStatus.Idle;
				GetComponent<CharacterBehavior>().SendMessage("IdleStop");
			}
		}
		else if(gameObject.name.Contains("Goblin"))
		{
			if(GetComponent<CharacterBehavior>().charStatus == CharStatus.ProcessingResource)
			{
				GetComponent<CharacterBehavior>().SendMessage("EnterProcessingStatus");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.Returning)
			{
				GetComponent<CharacterBehavior>().SendMessage("EnemyReturned");
			}
		}
		else if(gameObject.name.Contains("Witch"))
		{
			if(GetComponent<CharacterBehavior>().charStatus == CharStatus.ProcessingResource)
			{
				GetComponent<CharacterBehavior>().SendMessage("EnterProcessingStatus");
			}
			else if(GetComponent<CharacterBehavior>().charStatus == CharStatus.Returning)
			{
				GetComponent<CharacterBehavior>().SendMessage("EnemyReturned");
			}
		}
		else if(gameObject.name.Contains("Troll"))
		{
			if(GetComponent<CharacterBehavior>().charStatus == CharStatus.Returning)
			{
				GetComponent<CharacterBehavior>().SendMessage("TrollIdleStop");
			}
		}
	}
	public override void OnPathComplete (Path _p) {
		// Path types other than ABPath and ConstantPath reach the return and leave the current
		// path unchanged.
		ABPath p = _p as ABPath;
		if (p == null) {
			ConstantPath cp = _p as ConstantPath;
			if (cp != null) {
				// Claiming keeps the pooled path from being recycled while this unit follows it;
				// the one it followed before is released.
				cp.Claim (this);
				if (path != null) path.Release (this);
				path = cp;

				currentWaypointIndex = 0;
				targetReached = false;
				canSearchAgain = true;

				if (closestOnPathCheck) {
					Vector3 p1 = cp.startPoint;
					Vector3 p2 = GetFeetPosition();
					float magn = (p1-p2).magnitude;
					Vector3 dir = (p2-p1)/magn;
					int steps = (int)(magn/pickNextWaypointDist);
					for (int i=0;i<steps;i++) {
						CalculateVelocity(p1);
						p1 = p1 + dir;
					}
				}
			}
			return;
		}

		p.Claim (this);
		if (path != null) path.Release (this);
		path = p;

		currentWaypointIndex = 0;
		targetReached = false;
		canSearchAgain = true;

		if (closestOnPathCheck) {
			Vector3 p1 = p.startPoint;
			Vector3 p2 = GetFeetPosition();
			float magn = (p1-p2).magnitude;
			Vector3 dir = (p2-p1)/magn;
			// dir is a unit vector, so each sample moves one world unit, while the count is the
			// distance divided by pickNextWaypointDist. With distance 6 and pickNextWaypointDist
			// 2, CalculateVelocity runs at 0, 1 and 2 units from the path start; a distance below
			// pickNextWaypointDist runs none.
			int steps = (int)(magn/pickNextWaypointDist);
			for (int i=0;i<steps;i++) {
				CalculateVelocity(p1);
				p1 = p1 + dir;
			}
		}
	}

	public override void Update () {
		if (canMove) {
			Vector3 dir = CalculateVelocity (GetFeetPosition());
			if (targetDirection != Vector3.zero) {
				RotateTowards(targetDirection);
			}
			// The frame delta comes from TimeSpeedKeeper for Worker and Wizard, from
			// TimeFreezeKeeper for Goblin and Witch, and from Unity's Time for any other name.
			if(gameObject.name.Contains("Worker") || gameObject.name.Contains("Wizard"))
				transform.Translate(dir * TimeSpeedKeeper.deltaTime,Space.World);
			else if(gameObject.name.Contains("Goblin") || gameObject.name.Contains("Witch"))
				transform.Translate(dir * TimeFreezeKeeper.deltaTime,Space.World);
			else
				transform.Translate(dir * Time.deltaTime,Space.World);
		}
	}
}
