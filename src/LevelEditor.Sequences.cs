/*
 * Runs the level's per-frame coordination from LateUpdate: it sends idle wizards and workers to
 * queued items and switches a set of power-up modes on and off. Each mode is a small state machine
 * held in an int field. State 0 waits for the mode's bool flag to turn on, 100 waits for it to
 * turn off, and 200 parks the machine. Entering a mode applies its effect to shared speed keepers,
 * animations, particles and scene objects, and leaving undoes it. The machines run in a fixed
 * order each frame, so a worker cloned by the duplicate block gets the speeds the earlier blocks
 * set that same frame. Mouse and key handling for cancelling the queue, teleport, masking, pause
 * and the cheat flag comes last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using PathologicalGames;
using UnityEngine;

public partial class LevelEditor : MonoBehaviour {
	/// <summary>
	/// Pairs an int distance with a character, so characters can be ranked by how close they are.
	/// </summary>
	public struct DistanceChar {
		public int distance;
		public CharacterBehavior charBehave;
	}

	public void LateUpdate() {
		// Wizard dispatch handles only Poison or Frozen items. Case 200 does nothing here, so once
		// one wizard has been sent, no other is dispatched while the field holds 200.
		switch (wizardSequence) {
		case 0:
			if (queueItem != null && queueItem.Count > 0) {
				idleWizards.Clear();
				int itemIndex = -1;
			
				// Picks the first non-null queued item with a matching tag and removes null
				// entries it meets on the way. If nothing matches, itemIndex stays -1 and nothing
				// is dispatched.
				for (int i = 0; i < queueItem.Count; i++) {
					if (i < queueItem.Count) {
						if (queueItem[i] != null) {
							if (queueItem[i].tag.Contains("Poison") || queueItem[i].tag.Contains("Frozen")) {
								itemIndex = i;

								// Idle wizards are collected only once a matching item is found,
								// so an empty list and itemIndex -1 both mean no dispatch.
								foreach (var eachWizard in from eachWizard in wizard where eachWizard.charStatus == CharStatus.Idle select eachWizard) {
									idleWizards.Add(eachWizard);
								}
								break;
							}
						} else {
							queueItem.RemoveAt(i);
						}
					}
				}

				if (idleWizards.Count > 0 && itemIndex > -1) {
					// The first idle wizard takes the item, and the item leaves the queue so it is
					// not handed out twice.
					idleWizards[0].GoToProcessing(queueItem[itemIndex]);
					queueItem.RemoveAt(itemIndex);
					wizardSequence = 200;
				}
			}
			break;
		case 200:
			break;
		}
		
		// Worker dispatch is the mirror of the wizard block: it takes the first non-null item that
		// is neither Poison nor Frozen.
		switch (sequence) {
		case 0:
			if (queueItem != null && queueItem.Count > 0) {
				idleWorkers.Clear();
				int itemIndex = -1;
			
				for (int i = 0; i < queueItem.Count; i++) {
					if (i < queueItem.Count) {
						if (queueItem[i] != null) {
							if (!queueItem[i].tag.Contains("Poison") && !queueItem[i].tag.Contains("Frozen")) {
								itemIndex = i;

								foreach (var eachWorker in from eachWorker in worker where eachWorker.charStatus == CharStatus.Idle select eachWorker) {
									idleWorkers.Add(eachWorker);
								}
								break;
							}
						} else {
							queueItem.RemoveAt(i);
						}
					}
				}

				if (idleWorkers.Count > 0 && itemIndex > -1) {
					// With exactly one idle worker, the item is assigned here, one worker per
					// frame. With more than one, choosing the worker is left to
					// CheckCloserDistance.
					if (idleWorkers.Count == 1) {
						// A worker whose sequence is 100 or that is helping is skipped, even
						// though it counted as idle.
						if (idleWorkers[0].sequence != 100 && !idleWorkers[0].isHelping) {
							// A one-worker block goes straight to that worker and leaves the
							// queue. A block needing several workers keeps its place in the queue
							// until enough workers have been sent.
							if (queueItem[itemIndex].GetComponent<BlockBehaviour>().workerNeeded == 1) {
								if (idleWorkers[0].charStatus == CharStatus.Idle) {
									idleWorkers[0].GoToProcessing(queueItem[itemIndex]);
									queueItem.RemoveAt(itemIndex);
								}
							} else {
								if (idleWorkers[0].charStatus == CharStatus.Idle) {
									Vector3 itemPos = queueItem[itemIndex].transform.position;
									// The waiting count goes up before the slot is chosen, so the
									// first worker sees 1. On levels other than 20 and 45 the
									// count still rises, but no GoToProcessing call is made.
									queueItem[itemIndex].GetComponent<BlockBehaviour>().workerWaitingCount++;
									// On level 20 the workers line up along z next to the item.
									// Counts 1 to 4 give offsets of +40, +20, 0 and -20. A count
									// above 4 sends nobody.
									if (GlobalDefines.Instance.NowLevel == 20) {
										switch (queueItem[itemIndex].GetComponent<BlockBehaviour>().workerWaitingCount) {
										case 1:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(itemPos.x, itemPos.y, itemPos.z + 40f));
											break;
										case 2:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(itemPos.x, itemPos.y, itemPos.z + 20f));
											break;
										case 3:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(itemPos.x, itemPos.y, itemPos.z));
											break;
										case 4:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(itemPos.x, itemPos.y, itemPos.z - 20f));
											break;
										}
									} else if (GlobalDefines.Instance.NowLevel == 45) {
										// On level 45 the slots are fixed world x and z positions,
										// and only the item's y is kept.
										switch (queueItem[itemIndex].GetComponent<BlockBehaviour>().workerWaitingCount) {
										case 1:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(-45f, itemPos.y, -5f));
											break;
										case 2:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(-40f, itemPos.y, -20f));
											break;
										case 3:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(-20f, itemPos.y, -40f));
											break;
										case 4:
											idleWorkers[0].GoToProcessing(queueItem[itemIndex], new Vector3(0f, itemPos.y, -55f));
											break;
										}
									}
									
									// Example: with workerNeeded 3, the lone workers of three
									// separate frames get counts 1, 2 and 3. Only at the third
									// does 3 >= 3 hold, and the item is removed.
									if (queueItem[itemIndex].GetComponent<BlockBehaviour>().workerWaitingCount >=
										queueItem[itemIndex].GetComponent<BlockBehaviour>().workerNeeded) {
										queueItem.RemoveAt(itemIndex);
									}
								}
							}
						}
					} else {
						// The item stays in the queue. Setting sequence to 200 stops worker
						// dispatch in this method until the field returns to 0.
						StartCoroutine(CheckCloserDistance(idleWorkers, queueItem, itemIndex));
						sequence = 200;
					}
				}
			}
			break;
		case 200:
			break;
		}
		
		// Speed-up sets the shared move timescale to 1.5 and applies it to each worker's run and
		// walk clips. The achievement is checked each time the mode turns on.
		switch (speedUpSequence) {
		case 0:
			if (isSpeedUpMode) {
				TimeSpeedKeeper.timescale = 1.5f;
				UserInterface.Instance.AddAndCheckAchievement("23_SpeedRunner", "TROPHY_SPEEDRUNNER_INFO");

				foreach (var eachWorker in worker) {
					eachWorker.GetComponentInChildren<Animation>().animation["lari"].speed = TimeSpeedKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["jalan"].speed = TimeSpeedKeeper.timescale;
					// Dust size and emission are doubled on entry and halved on exit, so the
					// values come back only if each worker goes through both steps.
					eachWorker.GetComponentInChildren<ParticleEmitter>().minSize *= 2.0f;
					eachWorker.GetComponentInChildren<ParticleEmitter>().maxSize *= 2.0f;
					eachWorker.GetComponentInChildren<ParticleEmitter>().minEmission *= 2.0f;
					eachWorker.GetComponentInChildren<ParticleEmitter>().maxEmission *= 2.0f;
				}
				speedUpSequence = 100;
			}
			break;
		case 100:
			if (isSpeedUpMode == false) {
				// The keeper goes back to the current Time.timeScale, so leaving the mode while
				// paused with P leaves the keeper at 0.
				TimeSpeedKeeper.timescale = Time.timeScale;

				foreach (var eachWorker in worker) {
					eachWorker.GetComponentInChildren<Animation>().animation["lari"].speed = TimeSpeedKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["jalan"].speed = TimeSpeedKeeper.timescale;
					eachWorker.GetComponentInChildren<ParticleEmitter>().minSize /= 2.0f;
					eachWorker.GetComponentInChildren<ParticleEmitter>().maxSize /= 2.0f;
					eachWorker.GetComponentInChildren<ParticleEmitter>().minEmission /= 2.0f;
					eachWorker.GetComponentInChildren<ParticleEmitter>().maxEmission /= 2.0f;
				}
				speedUpSequence = 0;
			}
			break;
		}
		
		// Build-up doubles the work, repair and transaction clip speeds and every state of the
		// worker's sound animation. Leaving the mode resets them to Time.timeScale.
		switch (buildUpSequence) {
		case 0:
			if (isBuildUpMode) {
				TimeBuildKeeper.timescale = 2.0f;
				UserInterface.Instance.AddAndCheckAchievement("24_Hard_Worker", "TROPHY_HARD_WORKER_INFO");

				foreach (var eachWorker in worker) {
					eachWorker.GetComponentInChildren<Animation>().animation["work"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["repair_1"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["repair_2"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["transaksi"].speed = TimeBuildKeeper.timescale;
					// Looping over every AnimationState of animationSfx covers all of its clips
					// without naming them.
					foreach (AnimationState eachAnimationState in eachWorker.animationSfx.animation) {
						eachAnimationState.speed = TimeBuildKeeper.timescale;
					}
				}
				buildUpSequence = 100;
			}
			break;
		case 100:
			if (isBuildUpMode == false) {
				TimeBuildKeeper.timescale = Time.timeScale;

				foreach (var eachWorker in worker) {
					eachWorker.GetComponentInChildren<Animation>().animation["work"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["repair_1"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["repair_2"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["transaksi"].speed = TimeBuildKeeper.timescale;
					foreach (AnimationState eachAnimationState in eachWorker.animationSfx.animation) {
						eachAnimationState.speed = TimeBuildKeeper.timescale;
					}
				}
				buildUpSequence = 0;
			}
			break;
		}

		// Records whether night was already on. SetDayTime is called on entry only when it was
		// not, and the flag makes the exit step call it again only in that case.
		switch (timeControllerSequence) {
		case 0:
			if (isTimeControllerToNightMode) {
				UserInterface.Instance.AddAndCheckAchievement("30_Its_Already_Midnight", "TROPHY_ITS_ALREADY_MIDNIGHT_INFO");

				if (!isNightMode) {
					isAlreadyNightMode = false;
					SetDayTime();
				} else {
					isAlreadyNightMode = true;
				}
				timeControllerSequence = 100;
			}
			break;
		case 100:
			// Leaving needs both the flag to be off and isNightMode to be true. While isNightMode
			// is false, the machine stays in 100.
			if (isTimeControllerToNightMode == false && isNightMode) {
				if (!isAlreadyNightMode) {
					SetDayTime();
				}
				timeControllerSequence = 0;
			}
			break;
		}

		// Freeze sets every goblin and witch animation state to speed 0 and stops goblin
		// particles. The exit step restores them from Time.timeScale.
		switch (freezeSequence) {
		case 0:
			if (isFreezeMode) {
				TimeFreezeKeeper.timescale = 0.0f;
				UserInterface.Instance.AddAndCheckAchievement("26_Freeze", "TROPHY_FREEZE_INFO");

				foreach (var eachGoblin in goblin) {
					foreach (AnimationState eachAnimation in eachGoblin.GetComponentInChildren<Animation>().animation) {
						eachAnimation.speed = TimeFreezeKeeper.timescale;
					}
					eachGoblin.GetComponentInChildren<ParticleEmitter>().emit = false;
				}

				foreach (var eachWitch in witch) {
					foreach (AnimationState eachAnimation in eachWitch.GetComponentInChildren<Animation>().animation) {
						eachAnimation.speed = TimeFreezeKeeper.timescale;
					}
				}
				freezeSequence = 100;
			}
			break;
		case 100:
			if (isFreezeMode == false) {
				TimeFreezeKeeper.timescale = Time.timeScale;
				foreach (var eachGoblin in goblin) {
					foreach (AnimationState eachAnimation in eachGoblin.GetComponentInChildren<Animation>().animation) {
						eachAnimation.speed = TimeFreezeKeeper.timescale;
					}
					eachGoblin.GetComponentInChildren<ParticleEmitter>().emit = true;

				}

				foreach (var eachWitch in witch) {
					foreach (AnimationState eachAnimation in eachWitch.GetComponentInChildren<Animation>().animation) {
						eachAnimation.speed = TimeFreezeKeeper.timescale;
					}
				}
				freezeSequence = 0;
			}
			break;
		}
		
		switch (duplicateSequence) {
		case 0:
			if (isDuplicateMode) {
				UserInterface.Instance.AddAndCheckAchievement("31_The_Twins", "TROPHY_THE_TWINS_INFO");

				// One clone is spawned at workerHouseCheckPoint per activation. It is added both
				// to worker and to workerSpawn, which tracks the clones in spawn order.
				GameObject newWorker = Instantiate(Resources.Load("Worker"), workerHouseCheckPoint, Quaternion.identity) as GameObject;
				if (newWorker != null) {
					newWorker.name = "Worker";
					newWorker.transform.parent = isometricParent.transform;
					workerSpawn.Add(newWorker.GetComponent<CharacterBehavior>());
					worker.Add(newWorker.GetComponent<CharacterBehavior>());
					// A clone made during speed-up gets the doubled particles that its end halves.
					if (speedUpSequence == 100) {
						ParticleEmitter dust = newWorker.GetComponentInChildren<ParticleEmitter>();
						dust.minSize *= 2.0f;
						dust.maxSize *= 2.0f;
						dust.minEmission *= 2.0f;
						dust.maxEmission *= 2.0f;
					}
				}
				
				// The current speed and build timescales are applied to every worker, so the clone
				// matches the modes already running.
				foreach (var eachWorker in worker) {
					eachWorker.GetComponentInChildren<Animation>().animation["lari"].speed = TimeSpeedKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["jalan"].speed = TimeSpeedKeeper.timescale;
				}

				foreach (var eachWorker in worker) {
					eachWorker.GetComponentInChildren<Animation>().animation["work"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["repair_1"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["repair_2"].speed = TimeBuildKeeper.timescale;
					eachWorker.GetComponentInChildren<Animation>().animation["transaksi"].speed = TimeBuildKeeper.timescale;
					foreach (AnimationState eachAnimationState in eachWorker.animationSfx.animation) {
						eachAnimationState.speed = TimeBuildKeeper.timescale;
					}
				}
				duplicateSequence = 100;
			}
			break;
		case 100:
			if (isDuplicateMode == false) {
				if (workerSpawn.Count > 0) {
					// Each deactivation retires the oldest clone: it leaves worker at once, and
					// its self-destruct sequence is set to 100. With no clones left, only the
					// state resets.
					worker.Remove(workerSpawn[0]);
					workerSpawn[0].processSeftDestructSequence = 100;
					workerSpawn.RemoveAt(0);
				}
				duplicateSequence = 0;
			}
			break;
		}
		
		switch (doubleProductionSequence) {
		case 0:
			if (isDoubleProductionMode) {
				UserInterface.Instance.AddAndCheckAchievement("27_OverProduction", "TROPHY_OVERPRODUCTION_INFO");

				foreach (var eachBuilding in buildingParent.GetComponentsInChildren<BuildingDummy>()) {
					// Place multiplied object
					if (eachBuilding.name.Contains("Worker") || eachBuilding.name.Contains("Tower")) {
						continue;
					}

					// The multiplier effect comes from the PoolObject pool rather than
					// Instantiate, and it is despawned back into that pool on exit.
					Transform newObject = PoolManager.Pools["PoolObject"].Spawn(UserInterface.Instance.spawnEffectMultiplier, eachBuilding.gameObject.transform.position, Quaternion.identity);
					
					if (newObject != null) {
						newObject.GetComponent<PackedSprite>().PlayAnim(0);
						newObject.GetComponent<PackedSprite>().SetColor(new Color(1f, 1f, 1f, 1f));
						// The effect is raised to local y 2 and tilted to 30/45 degrees so it
						// faces the isometric camera.
						newObject.transform.localPosition = new Vector3(newObject.transform.localPosition.x, 2.0f, newObject.transform.localPosition.z);
						newObject.transform.localEulerAngles = new Vector3(30f, 45f, 0f);
					}
				}
				doubleProductionSequence = 100;
			}
			break;
		case 100:
			if (isDoubleProductionMode == false) {
				// Every object tagged Multiplier fades toward full transparency. Each is despawned
				// with a one-second delay so the fade can play first.
				foreach (GameObject eachEffect in GameObject.FindGameObjectsWithTag("Multiplier")) {
					FadeSprite.Do(eachEffect.GetComponent<PackedSprite>(), EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), EZAnimation.linear, 1f, 0f, null, null);
					PoolManager.Pools["PoolObject"].Despawn(eachEffect.transform, 1.0f);
				}
				doubleProductionSequence = 0;
			}
			break;
		}

		switch (goldFullSequence) {
		case 0:
			if (isGoldFullMode) {
				UserInterface.Instance.AddAndCheckAchievement("32_Golden_Touch", "TROPHY_GOLDEN_TOUCH_INFO");

				// Idle BigGold resources are replaced at once through UpgradeResourceForm with 4
				// and then destroyed. Ones being processed are only flagged, so they are not torn
				// down mid-process.
				foreach (var eachResource in resourcesParent.GetComponentsInChildren<BlockBehaviour>()) {
					if (!eachResource.isProcessing &&
					    eachResource.name.Contains("BigGold")) {
						UpgradeResourceForm(eachResource.GetComponent<UIButton>(), 4);
						Destroy(eachResource.gameObject);
					} else if (eachResource.isProcessing &&
					           eachResource.name.Contains("BigGold")) {
						eachResource.isMarkToFullMode = true;
					}
				}
				goldFullSequence = 100;
			}
			break;
		case 100:
			if (isGoldFullMode == false) {
				goldFullSequence = 0;
			}
			break;
		}

		// Hourglass sets its own keeper to 0 and freezes the level timer. The exit step restores
		// both.
		switch (hourGlassSequence) {
		case 0:
			if (isHourGlassMode) {
				UserInterface.Instance.AddAndCheckAchievement("25_Time_Freezer", "TROPHY_TIME_FREEZER_INFO");

				TimeHourGlassKeeper.timescale = 0.0f;
				TimerBehave.Instance.FreezeTimer(true);
				hourGlassSequence = 100;
			}
			break;
		case 100:
			if (isHourGlassMode == false) {
				TimeHourGlassKeeper.timescale = Time.timeScale;
				TimerBehave.Instance.FreezeTimer(false);
				
				hourGlassSequence = 0;
			}
			break;
		}

		// Magnet mode does nothing in this method except check the achievement and track on and
		// off.
		switch (magnetSequence) {
		case 0:
			if (isMagnetMode) {
				UserInterface.Instance.AddAndCheckAchievement("29_Magneto", "TROPHY_MAGNETO_INFO");

				magnetSequence = 100;
			}
			break;
		case 100:
			if (isMagnetMode == false) {
				magnetSequence = 0;
			}
			break;
		}

		// Opening the portal moves each teleporter and its obstacle to the Water layer and shows
		// and plays its sprite.
		switch (teleportSequence) {
		case 0:
			if (isTeleportMode) {
				UserInterface.Instance.AddAndCheckAchievement("28_Open_The_Portal", "TROPHY_OPEN_THE_PORTAL_INFO");

				foreach (var eachTeleporter in GameObject.FindGameObjectsWithTag("Teleport")) {
					eachTeleporter.GetComponentInChildren<DynamicGridObstacle>().gameObject.layer = LayerMask.NameToLayer("Water");
					eachTeleporter.layer = LayerMask.NameToLayer("Water");
					eachTeleporter.GetComponentInChildren<PackedSprite>().Hide(false);
					eachTeleporter.GetComponentInChildren<PackedSprite>().PlayAnim(0);
					// Dropping the obstacle to y -1000 takes it out of the walkable area without
					// destroying it, and the closing step puts it back at the origin.
					eachTeleporter.GetComponentInChildren<DynamicGridObstacle>().transform.localPosition = new Vector3(0f, -1000f, 0f);
				}

				foreach (var eachBrokenPath in GameObject.FindGameObjectsWithTag("BrokenPath")) {
					// Broken path sprites become visible only in the editor, but their obstacles
					// are lowered in every game status.
					if (GlobalDefines.Instance.GameStatus == GameStatus.Editor) {
						eachBrokenPath.GetComponentInChildren<PackedSprite>().Hide(false);
					}
					eachBrokenPath.GetComponentInChildren<DynamicGridObstacle>().transform.localPosition = new Vector3(0f, -1000f, 0f);
				}
				
				// Queue markers are cleared only when nothing is queued. Each marker's button and
				// collider are turned back on, and non-Direct items are restored before the marker
				// is destroyed.
				if (queueItem.Count == 0) {
					foreach (var eachGameObject in GameObject.FindGameObjectsWithTag("Queue")) {
						eachGameObject.transform.parent.GetComponent<UIButton>().controlIsEnabled = true;
						eachGameObject.transform.parent.GetComponent<UIButton>().GetComponent<BoxCollider>().enabled = true;
						if (!eachGameObject.transform.parent.name.Contains("Direct")) {
							// InverseTransformDirection uses only the camera's rotation and
							// ignores its position, so the restore point is the item position
							// rotated into camera axes and doubled.
							UserInterface.Instance.RestoreItem(eachGameObject.transform.parent.GetComponent<BlockBehaviour>(), GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(eachGameObject.transform.parent.transform.position) * 2.0f);
						}
						Destroy(eachGameObject.gameObject);
					}
				}

				// The machine parks in 200 rather than 100, so the portal is not closed until no
				// worker is teleporting.
				teleportSequence = 200;
			}
			break;
		// State 100 is reached only from 200. It puts the obstacles back on the Block layer and at
		// the origin, hides the sprites and clears all queue markers.
		case 100:
			if (isTeleportMode == false) {
				foreach (var eachTeleporter in GameObject.FindGameObjectsWithTag("Teleport")) {
					eachTeleporter.GetComponentInChildren<DynamicGridObstacle>().gameObject.layer = LayerMask.NameToLayer("Block");
					eachTeleporter.GetComponentInChildren<PackedSprite>().Hide(true);
					eachTeleporter.GetComponentInChildren<DynamicGridObstacle>().transform.localPosition = new Vector3(0f, 0f, 0f);
				}
				
				foreach (var eachBrokenPath in GameObject.FindGameObjectsWithTag("BrokenPath")) {
					eachBrokenPath.GetComponentInChildren<PackedSprite>().Hide(true);
					eachBrokenPath.GetComponentInChildren<DynamicGridObstacle>().transform.localPosition = new Vector3(0f, 0f, 0f);
				}

				foreach (var eachGameObject in GameObject.FindGameObjectsWithTag("Queue")) {
					eachGameObject.transform.parent.GetComponent<UIButton>().controlIsEnabled = true;
					eachGameObject.transform.parent.GetComponent<UIButton>().GetComponent<BoxCollider>().enabled = true;
					if (!eachGameObject.transform.parent.name.Contains("Direct")) {
						UserInterface.Instance.RestoreItem(eachGameObject.transform.parent.GetComponent<BlockBehaviour>(), GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(eachGameObject.transform.parent.transform.position) * 2.0f);
					}
					Destroy(eachGameObject.gameObject);
				}
				teleportSequence = 0;
			}
			break;
		case 200:
			if (isTeleportMode == false) {
				// A single worker that is still teleporting keeps the portal open. The check
				// repeats each frame.
				bool isReadyToClosePortal = true;
				foreach(var eachWorker in worker) {
					if (eachWorker.isStillTeleporting) {
						isReadyToClosePortal = false;
						break;
					}
				}
				
				if (isReadyToClosePortal) {
					teleportSequence = 100;
					// Moving to 100 closes the portal on the next frame, because each switch runs
					// once per frame.
					isTeleportMode = false;
				}
			}
			break;
		}
		
		// Outside the editor, a right click cancels the whole queue. Each button is reset to
		// normal, non-Direct items are restored, building upgrade icons are reset, and the
		// button's Queue child is destroyed.
		if (GlobalDefines.Instance.GameStatus != GameStatus.Editor && Input.GetMouseButtonDown(1)) {
			if (queueItem != null) {
				foreach (var eachButton in queueItem) {
					eachButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
					if (!eachButton.name.Contains("Direct")) {
						UserInterface.Instance.RestoreItem(eachButton.GetComponent<BlockBehaviour>(), GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(eachButton.transform.position) * 2.0f);
					}
					
					if (eachButton.tag.Contains("Building") && eachButton.GetComponent<BuildingDummy>().icon != null) {
						eachButton.GetComponent<BuildingDummy>().icon.GetComponentInChildren<IconUpgrade>().sequence = 0;
					}

					destroyQueueObject = eachButton.gameObject.GetComponentsInChildren<UIButton>();
					// GetComponentsInChildren also returns the button itself. The break destroys
					// only the first child named Queue.
					foreach (var eachButtonDestroy in from button in destroyQueueObject where button.name == "Queue" select button) {
						Destroy(eachButtonDestroy.gameObject);
						break;
					}
				}
				queueItem.Clear();
			} else {
				// With no queue list, the Queue-tagged markers in the scene are cleared directly,
				// restoring each parent item unless it is Direct.
				if (queueItem == null || queueItem.Count == 0) {
					foreach (var eachGameObject in GameObject.FindGameObjectsWithTag("Queue")) {
						eachGameObject.transform.parent.GetComponent<UIButton>().controlIsEnabled = true;
						eachGameObject.transform.parent.GetComponent<UIButton>().GetComponent<BoxCollider>().enabled = true;
						if (!eachGameObject.transform.parent.name.Contains("Direct")) {
							UserInterface.Instance.RestoreItem(eachGameObject.transform.parent.GetComponent<BlockBehaviour>(), GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(eachGameObject.transform.parent.transform.position) * 2.0f);
						}
						
						if (eachGameObject.tag.Contains("Building")) {
							if (eachGameObject.GetComponent<BuildingDummy>().icon != null) {
								eachGameObject.GetComponent<BuildingDummy>().icon.GetComponentInChildren<IconUpgrade>().sequence = 0;
							}
						}

						Destroy(eachGameObject.gameObject);
					}
				}
			}
		}

		// O toggles teleport mode by hand, and M toggles masking.
		if (Input.GetKeyUp(KeyCode.O)) {
			isTeleportMode = !isTeleportMode;
		}
		
		if (Input.GetKeyUp(KeyCode.M)) {
			ToggleMasking();
		}

		// P pauses by setting Unity's time scale and all three animator time scales to 0, and a
		// second press sets them back to 1. A time scale between 0 and 1, such as 0.5, matches
		// neither branch and is left as it is.
		if (Input.GetKeyUp(KeyCode.P)) {
			if (Time.timeScale >= 1) {
				Time.timeScale = 0;
				EZAnimator.timeScale = 0;
				Ex2dAnimator.timeScale = 0;
				SpriteAnimationPump.timeScale = 0;
			} else if (Time.timeScale <= 0) {
				Time.timeScale = 1;
				EZAnimator.timeScale = 1;
				Ex2dAnimator.timeScale = 1;
				SpriteAnimationPump.timeScale = 1;
			}
		}

		// Insert flips the cheat flag once per key release.
		if (GlobalDefines.Instance.CheatActivated) {
			if (Input.GetKeyUp(KeyCode.Insert)) {
				GlobalDefines.Instance.CheatActivated = false;
			}
		} else {
			if (Input.GetKeyUp(KeyCode.Insert)) {
				GlobalDefines.Instance.CheatActivated = true;
			}
		}
	}

	/// <summary>
	/// After half a second, puts every Teleport-tagged object on the Item layer and hides its
	/// sprite.
	/// </summary>
	private IEnumerator WaitWorkerFleeFromTeleport() {
		yield return new WaitForSeconds(0.5f);

		foreach (var eachTeleporter in GameObject.FindGameObjectsWithTag("Teleport")) {
			eachTeleporter.layer = LayerMask.NameToLayer("Item");
			eachTeleporter.GetComponentInChildren<PackedSprite>().Hide(true);
		}
	}
}
