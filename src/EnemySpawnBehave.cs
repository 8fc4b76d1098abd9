/*
 * Runs an enemy's repeating timer: CountDownEnemyToSpawn waits a random delay, then, if this
 * character is Idle, a Goblin-named object walks to a shuffled, reachable target, while a
 * Witch-named object appears at a nearby building, casts, then freezes or poisons it and leaves
 * through WitchReturned. Targets are claimed through enemyMarkThisTarget flags that every enemy
 * running this code checks before choosing. The timer restarts itself after each round until the
 * level is won. LateUpdate starts the first round, and UserClickWitch cuts a witch visit short and
 * restarts the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using Pathfinding;

public class EnemySpawnBehave : MonoBehaviour
{
	protected float minTimerEnemyToShown = 15.0f;
	protected float maxTimerEnemyToShown = 21.0f;
	/// <summary>
	/// Set to 100 to have LateUpdate start the timer once the scene allows it; 0 means nothing is
	/// pending.
	/// </summary>
	[HideInInspector]
	public int sequence = 0;

	protected List<CharacterBehavior> goblinIdle = new List <CharacterBehavior>();
	protected List<CharacterBehavior> witchIdle = new List <CharacterBehavior>();
	// Use this for initialization
	private void Start ()
	{

	}

	public void CallEnemyToSpawn()
	{
		// Started by name so that StopCoroutine with the same name, in StopCallEnemyToSpawn, can
		// stop it; Unity stops only string-started coroutines that way.
		StartCoroutine("CountDownEnemyToSpawn");
	}

	public void StopCallEnemyToSpawn()
	{
		StopCoroutine("CountDownEnemyToSpawn");
	}

	IEnumerator CountDownEnemyToSpawn()
	{
		// Random.Range on floats includes its maximum, so with 15 and 21+1 the wait falls anywhere
		// from 15 to 22 seconds.
		yield return new WaitForSeconds(Random.Range(minTimerEnemyToShown, maxTimerEnemyToShown+1));
		// A busy character skips the round, but the restart at the end still runs, so it is
		// checked again after the next delay.
		if (GetComponent<CharacterBehavior>().charStatus == CharStatus.Idle)
		{
			GameObject enemyTarget = null;
			if (gameObject.name.Contains("Goblin"))
			{
				GameObject[] enemyTargets = GameObject.FindGameObjectsWithTag("BigResource");
				// Shuffling varies which acceptable target is found first, between rounds and
				// between goblins.
				FlockHelper.Shuffle(enemyTargets);
				foreach (GameObject target in enemyTargets)
				{
					if (target != null)
					{
						Path pathChosen = GetComponent<CharacterBehavior>().TestGoToProcessing(target.GetComponent<UIButton>());
						yield return new WaitForSeconds(0.1f);
						// target is tested again because it can be destroyed during the 0.1 s
						// wait; Unity's bool conversion is false for a destroyed object. Only
						// BlockBigGold objects with multiply above 0, unclaimed and with a
						// non-empty path qualify.
						if (target &&
								target.name.Contains("BlockBigGold") && target.GetComponent<BlockBehaviour>().multiply > 0 &&
								target.GetComponent<ResourceDummy>().enemyMarkThisTarget == false &&
								pathChosen != null && pathChosen.path.Count >0)
						{
							// Claiming the target makes other enemies skip it in their own
							// searches.
							target.GetComponent<ResourceDummy>().enemyMarkThisTarget = true;
							enemyTarget = target;
							break;
						}
					}
				}

				// With no gold block found, any unclaimed, reachable Spawn-tagged object is used
				// instead.
				if (enemyTarget == null)
				{
					enemyTargets = GameObject.FindGameObjectsWithTag("Spawn");
					FlockHelper.Shuffle(enemyTargets);
					foreach (GameObject target in enemyTargets)
					{
						if (target != null)
						{
							Path pathChosen = GetComponent<CharacterBehavior>().TestGoToProcessing(target.GetComponent<UIButton>());
							yield return new WaitForSeconds(0.1f);
							if (target &&
									target.GetComponent<ResourceDummy>().enemyMarkThisTarget == false &&
									pathChosen != null && pathChosen.path.Count >0)
							{
								target.GetComponent<ResourceDummy>().enemyMarkThisTarget = true;
								enemyTarget = target;
								break;
							}
						}
					}
				}
				
				
				// Each candidate costs 0.1 s, so the win state is read only after the search; the
				// move is also skipped during an earthquake.
				if (!UserInterface.Instance.isWin)
				{
					if (enemyTarget != null && !LevelEditor.Instance.isEarthquake)
					{
						GetComponent<CharacterBehavior>().GoToProcessing(enemyTarget.GetComponent<UIButton>());
					}
				} else
				{
					StopCallEnemyToSpawn();
				}
			}
			else
			if (gameObject.name.Contains("Witch"))
			{
				if (UserInterface.Instance.isWin)
				{
					StopCallEnemyToSpawn();
					yield break;
				}
				// No shuffle here: the first qualifying building in the order Unity returns is
				// taken, if within 100 units of the witch's feet.
				GameObject[] enemyTargets = GameObject.FindGameObjectsWithTag("Building");
				foreach (GameObject target in enemyTargets)
				{
					if (target != null && target.GetComponent<BuildingDummy>().enemyMarkThisTarget == false &&
							target.GetComponent<BlockBehaviour>().isProcessing == false &&
							Vector3.Distance(GetComponent<AIPathMod>().GetFeetPosition(), target.transform.position) < 100
							)
					{
						target.GetComponent<BuildingDummy>().enemyMarkThisTarget = true;
						GetComponent<CharacterBehavior>().buttonProcessItem = target.GetComponent<UIButton>();
						// Makes the hidden witch visible, and her Button-named buttons get control
						// and collider back so she can be clicked.
						GetComponent<CharacterBehavior>().charShadow.Hide(false);
						foreach (UIButton button in GetComponentsInChildren<UIButton>())
						{
							if (button.name.Contains("Button"))
							{
								button.controlIsEnabled = true;
								button.GetComponent<BoxCollider>().enabled = true;
							}
						}
						GetComponent<CharacterBehavior>().characterSkin.enabled = true;
						GetComponentInChildren<Animation>().Play("jalan");
						GetComponentInChildren<PackedSprite>().Hide(false);
						GetComponentInChildren<PackedSprite>().PlayAnim(0);
						AudioMaxi.PlaySFX("witchCome");
						// Spins two full turns while growing over 1 s; after the 1.5 s wait the
						// scale is set to exactly 4, whatever the tween reached.
						AnimateRotationEuler.Do(GetComponent<CharacterBehavior>().gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0, 0, 0), new Vector3(0, 720, 0), EZAnimation.linear, 1f, 0f, null, null);
						AnimateScale.Do(GetComponent<CharacterBehavior>().gameObject, EZAnimation.ANIM_MODE.By, new Vector3(1, 1, 1), new Vector3(4, 4, 4), EZAnimation.linear, 1f, 0f, null, null);
						yield return new WaitForSeconds(1.5f);
						GetComponent<CharacterBehavior>().gameObject.transform.localScale = new Vector3(4, 4, 4);
						gameObject.transform.LookAt(target.transform.position);
						foreach (UIButton button in GetComponentsInChildren<UIButton>())
						{
							if (button.name.Contains("Button"))
							{
								button.controlIsEnabled = true;
								button.GetComponent<BoxCollider>().enabled = true;
							}
						}
						// A building with a Queue button or one that started processing is left
						// alone, free for a later witch; the witch leaves without cursing.
						bool queued = false;
						foreach (UIButton button in target.GetComponentsInChildren<UIButton>())
						{
							if (button.name.Contains("Queue"))
							{
								queued = true;
								break;
							}
						}
						if (queued || target.GetComponent<BlockBehaviour>().isProcessing == true)
						{
							target.GetComponent<BuildingDummy>().enemyMarkThisTarget = false;
							StartCoroutine(WitchReturned());
							break;
						}
						// The collider is off during the 3.5 s spell and is enabled again on the
						// poison branch, or when the witch leaves the building alone.
						target.GetComponent<BoxCollider>().enabled = false;
						GetComponentInChildren<Animation>().Play("spelling");
						yield return new WaitForSeconds(3.5f);
						// Checked again because a queue or processing may have started during the
						// 3.5 s spell.
						foreach (UIButton button in target.GetComponentsInChildren<UIButton>())
						{
							if (button.name.Contains("Queue"))
							{
								queued = true;
								break;
							}
						}
						if (queued || target.GetComponent<BlockBehaviour>().isProcessing == true)
						{
							target.GetComponent<BoxCollider>().enabled = true;
							target.GetComponent<BuildingDummy>().enemyMarkThisTarget = false;
							StartCoroutine(WitchReturned());
							break;
						}
						// The effect sits 20 units above the building and returns to the pool
						// after 1.1 s.
						Transform curseObj = PoolManager.Pools["PoolObject"].Spawn(UserInterface.Instance.spawnEffectWitchAttack);
						if (curseObj != null)
						{
							curseObj.name = "WitchLightningAttack";
							curseObj.transform.eulerAngles = new Vector3(30, 45, 0);
							curseObj.transform.parent = PoolManager.Pools["PoolObject"].transform;
							curseObj.GetComponent<PackedSprite>().PlayAnim(0);
							curseObj.GetComponent<PackedSprite>().SetColor(new Color(1,1,1,1));
							curseObj.transform.localPosition = new Vector3(target.transform.position.x, target.transform.position.y+20, target.transform.position.z);
							PoolManager.Pools["PoolObject"].Despawn(curseObj, 1.1f);
						}
						AudioMaxi.PlaySFX("spellWitch");
						AudioMaxi.PlaySFX("witchBuilding");
						yield return new WaitForSeconds(0.5f);
						// Example: House2 goes to UpgradeToFrozen, while House or any other
						// building takes the poison branch only when its poison is 0 or below.
						if (target.name.Contains("House") && target.name != "House")
						{
							LevelEditor.Instance.UpgradeToFrozen(target.GetComponent<UIButton>());
						} else
						if (target.GetComponent<BlockBehaviour>().poison <= 0)
						{
							target.tag = "Poison";
							target.GetComponent<BlockBehaviour>().poison = 1;
							target.GetComponent<BoxCollider>().enabled = true;
							// With objective number n, children named Objective are retagged
							// Objective plus n; 2 gives Objective2.
							if (target.GetComponent<BlockBehaviour>().setObjective > 0)
							{
								foreach (Transform child in target.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
								{
									if (child.name.Contains("Objective"))
										child.tag = "Objective" + target.GetComponent<BlockBehaviour>().setObjective;
								}
							}
							LevelEditor.Instance.SetPoison(target.GetComponent<UIButton>());
							target.GetComponent<BuildingDummy>().enemyMarkThisTarget = false;
							UserInterface.Instance.CheckObjectiveIsDone();
						}
						yield return new WaitForSeconds(1f);
						foreach (UIButton button in GetComponentsInChildren<UIButton>())
						{
							if (button.name.Contains("Button"))
							{
								button.controlIsEnabled = false;
								button.GetComponent<BoxCollider>().enabled = false;
							}
						}
						GetComponent<CharacterBehavior>().userClicked = true;
						GetComponentInChildren<Animation>().Play("jalan");
						StartCoroutine(WitchReturned());
						// Ends the building loop, so a witch visits at most one building per
						// round.
						break;
					}
				}
			}
		}
		// Restarts the timer after the round, idle or not, unless the level is won.
		if (!UserInterface.Instance.isWin)
		{
			StopCallEnemyToSpawn();
			CallEnemyToSpawn();
		}
	}

	/// <summary>
	/// Reverses the appearance: the spin runs back and the scale returns to 1 over 1 s, then
	/// shadow, skin and sprite are hidden. It is started from an IEnumerator, so stopping the
	/// countdown by name leaves it running.
	/// </summary>
	IEnumerator WitchReturned()
	{
		GetComponentInChildren<PackedSprite>().Hide(false);
		GetComponentInChildren<PackedSprite>().PlayAnim(0);
		GetComponentInChildren<Animation>().Play("jalan");
		yield return new WaitForSeconds(0.2f);
		AnimateRotationEuler.Do(GetComponent<CharacterBehavior>().gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0, 720, 0), new Vector3(0, 0, 0), EZAnimation.linear, 1f, 0f, null, null);
		AnimateScale.Do(GetComponent<CharacterBehavior>().gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1, 1, 1), EZAnimation.linear, 1f, 0f, null, null);
		yield return new WaitForSeconds(1);
		GetComponent<CharacterBehavior>().charShadow.Hide(true);
		GetComponent<CharacterBehavior>().characterSkin.enabled = false;
		GetComponentInChildren<PackedSprite>().Hide(true);
	}
	
	public void UserClickWitch(UIButton targetButton)
	{
		// Stopping the countdown also halts a visit mid-spell, since the whole witch visit runs
		// inside that coroutine; that is why the target's mark and collider are restored below.
		StopCallEnemyToSpawn();
		foreach (UIButton button in GetComponentsInChildren<UIButton>())
		{
			if (button.name.Contains("Button"))
			{
				button.controlIsEnabled = false;
				button.GetComponent<BoxCollider>().enabled = false;
			}
		}
		if (targetButton != null)
		{
			targetButton.GetComponent<BuildingDummy>().enemyMarkThisTarget = false;
			targetButton.GetComponent<BoxCollider>().enabled = true;
			targetButton.controlIsEnabled = true;
		}
		GetComponentInChildren<Animation>().Play("pain");
		StartCoroutine("WaitForAnimWitchPain");
	}
	
	/// <summary>
	/// Lets the pain animation run for 1 s with the defeat sound halfway, then restarts the timer
	/// and sends the witch away.
	/// </summary>
	IEnumerator WaitForAnimWitchPain()
	{
		yield return new WaitForSeconds(0.5f);
		AudioMaxi.PlaySFX("WitchDefeated");
		yield return new WaitForSeconds(0.5f);
		GetComponentInChildren<Animation>().Play("jalan");
		GetComponent<CharacterBehavior>().userClicked = true;
		if (!UserInterface.Instance.isWin)
		{
			StopCallEnemyToSpawn();
			CallEnemyToSpawn();
		}
		StartCoroutine(WitchReturned());
	}
	
	void LateUpdate ()
	{
		switch (sequence)
		{
		case 0:
			break;
		// Checked each frame until UserInterface is at sequence 0 and workers may idle; then it
		// starts one timer, or none if already won, and returns to 0.
		case 100:
			if (UserInterface.Instance.sequence == 0 && LevelEditor.Instance.workerCanBeginIdle == true)
			{
				if (!UserInterface.Instance.isWin)
				{
					StopCallEnemyToSpawn();
					CallEnemyToSpawn();
				}
				sequence = 0;
			}
			break;
		}
	}
}
