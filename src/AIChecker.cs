/*
 * Checks whether a worker can walk to an item the player clicks, and either queues that item or
 * shows why it can't be reached. At level start, WaitToCheckPath asks the A* Seeker for one
 * multi-target path from the worker house to every resource, building and character.
 * StorePathToDictionary keeps those paths in listOfPathObj and then starts play. CheckBlockedObj
 * later reads those stored paths to draw the route to an unreachable item and blink the resources
 * flagged on it. A separate repeating timer (CheckAvailableItem → BlinkBlock → CheckBlock) sends
 * per-object path requests whose callbacks add reachable, affordable objects to the blink lists
 * through the shared blockedObj field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Pathfinding;
using PathologicalGames;

public class AIChecker : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so Instance stays null until this component's Start has run.
	/// </summary>
	protected static AIChecker instance = null;
	public static AIChecker Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// The item under check: set by StartCheckPath, then read by the asynchronous PathCheck
	/// callback, by CheckBlockedObj and by the nearest-resource choice in CheckBlock.
	/// </summary>
	public UIButton buttonCheckItem;
	/// <summary>
	/// These arrays are fetched again by several methods; StorePathToDictionary walks them in the
	/// order WaitToCheckPath used to build its targets.
	/// </summary>
	public ResourceDummy[] resources;
	public CharacterBehavior[] charResources;
	public BuildingDummy[] buildings;
	
    protected UIButton queueObjectArrow;
	/// <summary>
	/// Set when an idle worker was found during worker selection; never reset to false by
	/// CheckBlock.
	/// </summary>
	protected bool isIdleCheck;

	protected List<CharacterBehavior> worker;
	protected CharacterBehavior startFromThisWorker;
	/// <summary>
	/// Held only between CheckPathAlreadyClear and its PathIsOpen callback.
	/// </summary>
	protected CharacterBehavior startFromThisWorkerTrapped;
	protected List<ResourceDummy> listBlinkResourcesObj = new List<ResourceDummy>();
	protected List<ResourceDummy> listBlinkBlockObj = new List<ResourceDummy>();
	protected List<BuildingDummy> listBlinkBuildingObj = new List<BuildingDummy>();
	/// <summary>
	/// Names the object whose path request is in flight; the PathBlockCheck callbacks read it and
	/// then null it.
	/// </summary>
	protected UIButton blockedObj;
	protected BlockBehaviour shownInfo;
	protected float timeToShowAvailableItem = 5f;
	/// <summary>
	/// Filled in step with listBlinkResourcesObj, so index i in both lists refers to the same
	/// resource.
	/// </summary>
	protected List<float> distanceObjResources = new List<float>();
	[HideInInspector]
	public float minDistanceToWalk = 20f;
	[HideInInspector]
	public float minDistanceToWalkForBuilding = 50f;
	[HideInInspector]
	public int maxSearchedNode = 80;
	[HideInInspector]
	public int minSearchedNode = 25;
	
	protected int idxStore = 0;
	/// <summary>
	/// Route from the worker house check point to each object, keyed by the object's GameObject;
	/// filled by StorePathToDictionary and read by CheckBlockedObj.
	/// </summary>
	protected Dictionary<GameObject, Vector3[]> listOfPathObj = new Dictionary<GameObject, Vector3[]>();
	[HideInInspector]
	public List<int> idxHidePathPoint = new List<int>();
	protected List<FadeSprite> fadingRef = new List<FadeSprite>();
	
	/// <summary>
	/// Remembers the last unreachable item clicked, so a second click on it within about a second
	/// does not restart the route display.
	/// </summary>
	protected UIButton lastClickObj;

#region ======================================================================== CHECK
	void Start () {
		instance = this;
	}
	
	public void CheckAndStorePositionPath () {
		// Started by name, which lets StopCoroutine with the same string stop it.
		StartCoroutine ("WaitToCheckPath");
	}

	System.Collections.IEnumerator WaitToCheckPath () {
        // The obstacle colliders and their DynamicGridObstacle components stay off until
        // StorePathToDictionary turns them back on after a successful result.
        foreach (DynamicGridObstacle eachCollider in LevelEditor.Instance.resourcesParent.GetComponentsInChildren<DynamicGridObstacle> ()) {
            eachCollider.GetComponent<BoxCollider> ().enabled = false;
            eachCollider.enabled = false;
        }
		yield return new WaitForSeconds (1.2f);
		resources = null; buildings = null; charResources = null;
		resources = LevelEditor.Instance.resourcesParent.GetComponentsInChildren<ResourceDummy> ();
		buildings = LevelEditor.Instance.buildingParent.GetComponentsInChildren<BuildingDummy> ();
		charResources = LevelEditor.Instance.resourcesParent.GetComponentsInChildren<CharacterBehavior> ();
		idxStore = 0;
		// Slots follow the order resources, then buildings, then characters; StorePathToDictionary
		// reads vectorPaths back in that same order, so the two loops must stay aligned. A target
		// with no nearest node still takes its slot, left as a zero vector.
		Vector3[] storePositions = new Vector3[resources.Length + buildings.Length + charResources.Length];

        foreach (ResourceDummy eachResource in resources) {
            Node node = AstarPath.active.GetNearest (eachResource.transform.position).node;
            if (node != null) {
                Int3 pos = node.position;
                storePositions [idxStore] = new Vector3 (pos.x / 1000f, pos.y / 1000f, pos.z / 1000f);
            }
            idxStore++;
		}
		foreach (BuildingDummy eachBuilding in buildings) {
			// Each building's manaDefault is set to its current manaNeeded before its path target
			// is stored.
			eachBuilding.GetComponent<BlockBehaviour> ().manaDefault = eachBuilding.GetComponent<BlockBehaviour> ().manaNeeded;
            Node node = AstarPath.active.GetNearest (eachBuilding.transform.position).node;
            if (node != null) {
                Int3 pos = node.position;
                storePositions [idxStore] = new Vector3 (pos.x / 1000f, pos.y / 1000f, pos.z / 1000f);
            }
            idxStore++;
		}
		foreach (CharacterBehavior eachChar in charResources) {
            Node node = AstarPath.active.GetNearest (eachChar.transform.position).node;
            if (node != null) {
                Int3 pos = node.position;
                storePositions [idxStore] = new Vector3 (pos.x / 1000f, pos.y / 1000f, pos.z / 1000f);
            }
            idxStore++;
		}
		// The nearest-node search radius is widened to 2000 for this level-wide request;
		// StartCheckPath narrows it again for each click.
		AstarPath.active.maxNearestNodeDistance = 2000;
        // With pathsForAll set to true, the Seeker returns one path per target, in target order.
        // The result arrives asynchronously in StorePathToDictionary.
        GetComponent<Seeker> ().StartMultiTargetPath (LevelEditor.Instance.workerHouseCheckPoint, storePositions, true, StorePathToDictionary);
	}
	
	
	/// <summary>
	/// Moves a stored path to a replacement object. Dictionary rules apply: a missing oldObj throws
	/// on lookup, and a newObj that is already a key throws on Add.
	/// </summary>
	public void ChangeListPathKey (GameObject oldObj, GameObject newObj) {
		Vector3[] pathVector = listOfPathObj [oldObj];
		listOfPathObj.Remove (oldObj);
		listOfPathObj.Add (newObj, pathVector);
	}
	
	void StorePathToDictionary (Path p) {
		// On an error, or when the result is not a multi-target path, the obstacles stay disabled
		// and BeginToPlay is not called.
		if (p.error) {
			// Error
			Debug.Log ("Ouch, the path returned an error\nError: " + p.errorLog);
		} else {
			MultiTargetPath multi = p as MultiTargetPath;
			if (multi == null) {
				Debug.LogError ("The Path was no MultiTargetPath");
			} else {
				idxStore = 0;
				// Rebuilt from scratch, so an object appears only if it was in the arrays taken by
				// WaitToCheckPath.
				listOfPathObj.Clear ();
                foreach (ResourceDummy eachResource in resources) {
					listOfPathObj.Add (eachResource.gameObject, multi.vectorPaths [idxStore].ToArray ());
                    idxStore++;
                }
                foreach (BuildingDummy eachBuilding in buildings) {
                    listOfPathObj.Add (eachBuilding.gameObject, multi.vectorPaths [idxStore].ToArray ());
                    idxStore++;
                }
				foreach (CharacterBehavior eachChar in charResources) {
                    listOfPathObj.Add (eachChar.gameObject, multi.vectorPaths [idxStore].ToArray ());
                    idxStore++;
                }
				foreach (DynamicGridObstacle eachCollider in LevelEditor.Instance.resourcesParent.GetComponentsInChildren<DynamicGridObstacle> ()) {
					eachCollider.GetComponent<BoxCollider> ().enabled = true;
					eachCollider.enabled = true;
				}
                // The level starts only after every path is stored and the obstacles are back on.
                LevelEditor.Instance.BeginToPlay ();
			}
		}
	}
	
	public void StartCheckPath (UIButton itemToCollect) {
		buttonCheckItem = itemToCollect;
		// Poison and Frozen items are checked from the wizard list; all other items use the worker
		// list.
		if (buttonCheckItem.tag.Contains ("Poison") || buttonCheckItem.tag.Contains ("Frozen")) {
			worker = LevelEditor.Instance.wizard;
		} else {
			worker = LevelEditor.Instance.worker;
		}
		
		if (buttonCheckItem.tag.Contains ("Poison") || 
		     buttonCheckItem.tag.Contains ("Building") || 
		       buttonCheckItem.tag.Contains ("Frozen") || 
		      buttonCheckItem.tag.Contains ("Spawn")) {
			AstarPath.active.maxNearestNodeDistance = maxSearchedNode;
		} else {
			AstarPath.active.maxNearestNodeDistance = minSearchedNode;
		}
		startFromThisWorker = null;
		
		// Worker choice: the first Idle one; otherwise the first wizard for Poison/Frozen;
		// otherwise the first worker not Trapped; otherwise the first worker. For example,
		// statuses [Trapped, Busy] pick the second, and [Trapped, Trapped] pick the first.
		isIdleCheck = false;
		foreach (CharacterBehavior eachWorker in worker) {
			if (eachWorker.charStatus == CharStatus.Idle) {
				startFromThisWorker = eachWorker;
				isIdleCheck = true;
				break;
			}
		}
		
		if (!isIdleCheck) {
			if (buttonCheckItem.tag.Contains ("Poison") || buttonCheckItem.tag.Contains ("Frozen")) {
				startFromThisWorker = worker [0];
			} else {
				foreach (CharacterBehavior eachWorker in worker) {
					if (eachWorker.charStatus != CharStatus.Trapped) {
						startFromThisWorker = eachWorker;
						break;
					}
				}
			}
			if (startFromThisWorker == null) {
				startFromThisWorker = worker [0];
			}
		}
		
		if (startFromThisWorker != null) {
			transform.position = startFromThisWorker.transform.position;
			// If no graph node lies within the current search radius of the item, no request is
			// sent and PathCheck never runs for this click.
			Node node = AstarPath.active.GetNearest (buttonCheckItem.transform.position, NNConstraint.Default).node;
            if (node != null) {
                Int3 pos = node.position;
                // The route starts at the worker house check point, not at the chosen worker; only
                // this component's transform is moved to the worker.
                GetComponent<Seeker> ().StartPath (LevelEditor.Instance.workerHouseCheckPoint, new Vector3 (pos.x / 1000f, pos.y / 1000f, pos.z / 1000f), PathCheck);
            }
		}
		worker = null;
	}
	
	/// <summary>
	/// Seeker callback for a clicked item. It first clears the path when the item counts as out of
	/// reach, then either queues the item, reports missing resources, or shows the blocked route.
	/// </summary>
	void PathCheck (Path p) {
		if (p.path.Count > 0) {
			// Last node of the path, scaled by 1000 back to world units, is where the walk would
			// end.
			Vector3 pathPosition = new Vector3 (p.path [p.path.Count - 1].position.x / 1000f, p.path [p.path.Count - 1].position.y / 1000f, p.path [p.path.Count - 1].position.z / 1000f);
			if (buttonCheckItem != null && buttonCheckItem.tag != "Building" && buttonCheckItem.tag != "Spawn") {
                // For non-building, non-spawn items (Boats excepted), ending more than 20 units
                // away counts as unreachable; buildings use 50, and AirShips are exempt.
                if (!buttonCheckItem.name.Contains ("Boat") && Vector3.Distance (buttonCheckItem.transform.position, pathPosition) > minDistanceToWalk) {
					p.path.Clear ();
				}
			} else if (buttonCheckItem != null && buttonCheckItem.tag == "Building" && !buttonCheckItem.name.Contains ("AirShip") && Vector3.Distance (buttonCheckItem.transform.position, pathPosition) > minDistanceToWalkForBuilding) {
				p.path.Clear ();
			}
            // Castle items stay unreachable until isDestroyBlockStone2 is set.
            if (buttonCheckItem != null && buttonCheckItem.name.Contains ("Castle") && !LevelEditor.Instance.isDestroyBlockStone2) {
                p.path.Clear ();
            }
		} 
		
		if (p.path.Count > 0) {
			if (buttonCheckItem != null) {
				// Mana flower items are ignored outside night mode, with no feedback.
				if (buttonCheckItem.name.Contains ("FlowerMana") || buttonCheckItem.name.Contains ("ManaFlowerCloseBase")) {
					if (!LevelEditor.Instance.isNightMode) {
						return;
					}
				}
				
                // A non-Frozen, unpoisoned item whose name contains its maxUpgrade number is
                // ignored. For example, maxUpgrade 3 matches a name containing "3".
                if (!buttonCheckItem.tag.Contains ("Frozen") && buttonCheckItem.GetComponent<BlockBehaviour> ().poison == 0 &&
				     buttonCheckItem.name.Contains (buttonCheckItem.GetComponent<BlockBehaviour> ().maxUpgrade.ToString (CultureInfo.InvariantCulture))) {
					return;
                }

                if (!buttonCheckItem.GetComponent<BlockBehaviour> ().IsNeedResources ()) { // no need to show NotEnough.. because this block don't need resources
					ShowMarkToProcess ();
                } else if (UserInterface.Instance.IsHasResourceAndConsume (buttonCheckItem.GetComponent<BlockBehaviour> (), buttonCheckItem.transform.position)) {
					if (buttonCheckItem.tag == "Building" && buttonCheckItem.GetComponent<BuildingDummy> ().icon != null) {
						buttonCheckItem.GetComponent<BuildingDummy> ().icon.GetComponentInChildren<IconUpgrade> ().sequence = 200;
					}
					ShowMarkToProcess ();
				} else { // can't process because need resources
					if (shownInfo) {
						shownInfo = null;
					}
					// Shows the not-enough notice for the item and a wrong mark at the cursor.
					shownInfo = buttonCheckItem.GetComponent<BlockBehaviour> ();
					shownInfo.NotEnough (false);
					ShowWrongMark();
				}
			}
		} else {
			// Unreachable branch: any previous info is torn down, then NotEnough(true) is shown
			// for this item.
			if (shownInfo) {
				shownInfo.DestroyAll ();
			}
			if (buttonCheckItem != null) {
				shownInfo = buttonCheckItem.GetComponent<BlockBehaviour> ();
				shownInfo.NotEnough (true);
				// The first click on an item records it; an immediate repeat click returns early,
				// before the route is redrawn.
				if (lastClickObj != buttonCheckItem) {
					lastClickObj = buttonCheckItem;
				} else if (lastClickObj == buttonCheckItem) {
					return;
				}
				// Both coroutines were started by string, so they can be stopped by string before
				// a fresh display begins.
				StopCoroutine ("CheckBlockedObj");
				StopCoroutine ("WaitToDestroyPoint");
				ResetRouteDisplay ();
				StartCoroutine ("CheckBlockedObj");
			}
		}
	}
	
	System.Collections.IEnumerator WaitToDestroyWrongMark (GameObject wrongObj) {
		// The mark fades over 0.5 s starting at 0.5 s, and its despawn is delayed by 0.5 s, so it
		// is gone about one second after spawning.
		yield return new WaitForSeconds (0.5f);
		FadeSprite.Do (wrongObj.GetComponent<UIButton> (), EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), EZAnimation.linear, 0.5f, 0, null, null);
		PoolManager.Pools ["PoolObject"].Despawn (wrongObj.transform, 0.5f);
	}
	
    public void ShowWrongMark () {
        Transform markObj = PoolManager.Pools ["PoolObject"].Spawn (LevelEditor.Instance.spawnWrongMark);
        if (markObj != null) {
            markObj.name = "WrongMark";
            markObj.transform.parent = LevelEditor.Instance.isometricParent.transform;
            markObj.GetComponent<UIButton> ().SetColor (new Color(1, 1, 1, 1));
            if (buttonCheckItem != null) {
                // Placed where the mouse points through the main camera, and tilted to face the
                // isometric view.
                markObj.transform.position = LevelEditor.Instance.mainCam.ScreenToWorldPoint (Input.mousePosition);
                markObj.transform.localEulerAngles = new Vector3 (30, 45, 0);
            }
            // The same queue value is used for the queue arrow in ShowMarkToProcess.
            markObj.renderer.material.renderQueue = 6200;
            StartCoroutine(WaitToDestroyWrongMark(markObj.gameObject));
        }
    }

	IEnumerator CheckBlockedObj () {
		if (buttonCheckItem == null) {
			yield break;
		}
        ShowWrongMark ();
		Vector3[] listPathVector;
		// Path key: Seller/Troll/Fairy items use their parent, ManaFlowerCloseBase uses its
		// grandparent, and other non-Spawn items use themselves. The Dictionary indexer throws if
		// the key was never stored.
		if (!buttonCheckItem.tag.Contains ("Spawn") && !buttonCheckItem.name.Contains ("ManaFlowerCloseBase")) {
			if (buttonCheckItem.tag.Contains ("Seller") || buttonCheckItem.tag.Contains ("Troll") || buttonCheckItem.tag.Contains ("Fairy")) {
				listPathVector = listOfPathObj [buttonCheckItem.transform.parent.gameObject];
			} else {
				listPathVector = listOfPathObj [buttonCheckItem.gameObject];
			}
		} else if (buttonCheckItem.name.Contains ("ManaFlowerCloseBase")) {
			listPathVector = listOfPathObj[buttonCheckItem.transform.parent.parent.gameObject];
		} else {
			// A Spawn item without a refBuilding skips the route and instead blinks the nearest
			// reachable resource.
			if (buttonCheckItem.GetComponent<SpawnItemBehavior> ().refBuilding == null) {
				StartCoroutine (CheckBlock (false, true));
				yield break;
			} else {
                listPathVector = listOfPathObj [buttonCheckItem.GetComponent<SpawnItemBehavior> ().refBuilding.gameObject];
			}
		}
		int idx = -1;

		// Every fifth path vector places the next marker, stopping when markers run out. For
		// example, 12 vectors use indices 0, 5 and 10, giving markers 0 to 2.
		for (int i = 0; i < listPathVector.Length; i++) {
			if (LevelEditor.Instance.listOfPathPoint == null || idx + 1 >= LevelEditor.Instance.listOfPathPoint.Count) {
				continue;
			}
			if (i % 5 == 0) {
				idx++;
				LevelEditor.Instance.listOfPathPoint [idx].transform.localPosition = listPathVector [i];
			} 
		}
		idxHidePathPoint.Clear ();
		// After 0.2 s the same markers become opaque, with their green and blue kept.
		yield return new WaitForSeconds (0.2f);
		idx = -1;
		for (int i = 0; i < listPathVector.Length; i++) {
			if (LevelEditor.Instance.listOfPathPoint == null || idx + 1 >= LevelEditor.Instance.listOfPathPoint.Count) {
				continue;
			}
			if (i % 5 == 0) {
				idx++;
				LevelEditor.Instance.listOfPathPoint [idx].SetColor (new Color(1, LevelEditor.Instance.listOfPathPoint [idx].color.g, LevelEditor.Instance.listOfPathPoint [idx].color.b, 1));
			}
		}

        // Begin blink obj path
        listBlinkBlockObj.Clear ();
		resources = null;
		resources = LevelEditor.Instance.resourcesParent.GetComponentsInChildren<ResourceDummy> ();
		foreach (ResourceDummy eachResource in resources) {
			// Resources flagged isHitPath are collected, except the clicked item itself.
			if (eachResource != null && buttonCheckItem != null && eachResource.isHitPath && buttonCheckItem.gameObject.GetInstanceID () != eachResource.gameObject.GetInstanceID ()) {
				listBlinkBlockObj.Add (eachResource);
			}
        }
        foreach (ResourceDummy itemBlink in listBlinkBlockObj) {
            // A Castle is left unblinked until isDestroyBlockStone2 is set.
            if (itemBlink.name.Contains ("Castle") && !LevelEditor.Instance.isDestroyBlockStone2) {
            } else {
                itemBlink.BlinkThisObjectNow (true);
            }
		}
		StartCoroutine ("WaitToDestroyPoint");
	}
	
	/// <summary>
	/// After 1 s the same item may be clicked again; after another 0.3 s the route markers are
	/// cleared.
	/// </summary>
	IEnumerator WaitToDestroyPoint () {
		yield return new WaitForSeconds (1f);
		lastClickObj = null;
		yield return new WaitForSeconds (0.3f);
		ResetRouteDisplay ();
	}
	
	void ResetRouteDisplay () {
		// Re-fetched only if null, since CheckBlock and CheckBlockedObj keep replacing this array.
		if (resources == null) {
			resources = LevelEditor.Instance.resourcesParent.GetComponentsInChildren<ResourceDummy> ();
		}
		foreach (ResourceDummy resourceObj in resources) {
			if (resourceObj != null) {
				resourceObj.isHitPath = false;
				resourceObj.ForceStopBlink (0);
			}
		}
        foreach (FadeSprite fadeObj in fadingRef) {
            fadeObj.Stop ();
        }
        fadingRef.Clear ();
        foreach (UIButton pathPoint in LevelEditor.Instance.listOfPathPoint) {
            // Markers are parked far below the scene and made transparent.
            pathPoint.transform.position = new Vector3 (0, -1000, 0);
            pathPoint.SetColor (new Color(1, 1, 1, 0));
            pathPoint.Hide(false);
        }
	}

    /// <summary>
    /// Tests whether a trapped worker can now reach targetPos; PathIsOpen frees the worker when a
    /// path exists.
    /// </summary>
    public void CheckPathAlreadyClear (CharacterBehavior eachWorker, Vector3 targetPos) {
        startFromThisWorkerTrapped = eachWorker;
        transform.position = startFromThisWorkerTrapped.transform.position;
        Int3 pos = AstarPath.active.GetNearest (targetPos, NNConstraint.Default).node.position;
        GetComponent<Seeker> ().StartPath (transform.position, new Vector3 (pos.x / 1000f, pos.y / 1000f, pos.z / 1000f), PathIsOpen);
    }

    void PathIsOpen (Path p) {
        if (p.path.Count > 0) {
            startFromThisWorkerTrapped.SwitchFromTrappedToIdle ();
        }
        startFromThisWorkerTrapped = null;
    }
	
	/// <summary>
	/// Queues a reachable item: it hides and disables the button, adds a queue arrow, closes open
	/// info, then hands the item to LevelEditor.PathIsWalkable.
	/// </summary>
	void ShowMarkToProcess () {
		buttonCheckItem.SetColor (new Color (1, 1, 1, 0));
		buttonCheckItem.SetControlState (UIButton.CONTROL_STATE.DISABLED);
		// The integer Random.Range(0, 3) gives 0 to 2, so non-Poison items play one of four sounds
		// (1 to 4) a third of the time.
		if (buttonCheckItem.tag != "Poison" && Random.Range (0, 3) == 1) {
			AudioMaxi.PlaySFX ("gdwarf" + Random.Range (1, 5));
		}
		buttonCheckItem.GetComponent<BlockBehaviour> ().CloseInfo ();
		
		queueObjectArrow = (UIButton)Instantiate (Resources.Load ("LevelEditor/Queue", typeof(UIButton)));
		queueObjectArrow.name = "Queue";
		queueObjectArrow.transform.parent = buttonCheckItem.transform;
        // Arrow offsets depend on the item: raised for Seller/Fairy/Troll, zero for Tower/Gold,
        // and slightly lower for other Poison items.
        if (buttonCheckItem.name.Contains ("Seller") || buttonCheckItem.name.Contains ("Fairy") || buttonCheckItem.name.Contains ("Troll")) {
			queueObjectArrow.transform.localPosition = new Vector3 (0, 300, 300);
        } else if (buttonCheckItem.tag.Contains ("Poison")) {
			if (buttonCheckItem.name.Contains ("Tower") || buttonCheckItem.name.Contains ("Gold")) {
				queueObjectArrow.transform.localPosition = new Vector3 (0, 0, 0);
			} else {
				queueObjectArrow.transform.localPosition = new Vector3 (0, -50, 0);
			}
		} else if (buttonCheckItem.name.Contains ("Tower") || buttonCheckItem.name.Contains ("Gold")) {
			queueObjectArrow.transform.localPosition = new Vector3 (0, 0, 0);
		} else {
			queueObjectArrow.transform.localPosition = new Vector3 (0, 1, 0);
		}
		queueObjectArrow.renderer.material.renderQueue = 6200;
		// Only the field is cleared; the arrow stays as a child of the item.
		queueObjectArrow = null;
		
		if (InfoHolder.Instance.needResources && InfoHolder.Instance.needResources.gameObject.activeInHierarchy) {
			InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources> ().HideNow ();
		}
        LevelEditor.Instance.PathIsWalkable (buttonCheckItem);
	}
#endregion	

#region ======================================================================== BLINKING
	public void CheckAvailableItem () {
		// The first BlinkBlock runs after 5 s; each run schedules the next one 10 s later.
		Invoke ("BlinkBlock", timeToShowAvailableItem);
	}

	void OnDestroy () {
		// Cancels the pending Invoke so the chain doesn't outlive this component.
		CancelInvoke ("BlinkBlock");
	}

	public void StopCheckAvailableItem () {
		CancelInvoke ("BlinkBlock");
	}

	void BlinkBlock () {
		StartCoroutine (CheckBlock (true, false));
		Invoke ("BlinkBlock", timeToShowAvailableItem * 2f);
	}
	
	/// <summary>
	/// With isCheckWorker, scans from an idle worker, then blinks every reachable affordable
	/// resource and upgradable building. With justOneBlink, blinks only the reachable resource
	/// nearest the clicked item and restarts the timer.
	/// </summary>
	IEnumerator CheckBlock (bool isCheckWorker, bool justOneBlink) {
		resources = null;
		resources = LevelEditor.Instance.resourcesParent.GetComponentsInChildren<ResourceDummy> ();
		if (resources == null) {
			yield break;
		}
		// Without isCheckWorker, the worker from the last StartCheckPath is reused.
		if (isCheckWorker) {
			worker = LevelEditor.Instance.worker;
			foreach (CharacterBehavior eachWorker in worker) {
				if (eachWorker.charStatus == CharStatus.Idle) {
					startFromThisWorker = eachWorker;
					isIdleCheck = true;
					break;
				}
			}
		}

		listBlinkResourcesObj.Clear ();
		listBlinkBuildingObj.Clear ();
		distanceObjResources.Clear ();
		foreach (ResourceDummy eachResource in resources) {
			if (eachResource != null) {
				blockedObj = eachResource.GetComponent<UIButton> ();
				// Every resource stops blinking first, so only this run's results blink.
				blockedObj.GetComponent<ResourceDummy> ().ForceStopBlink ();
				if (isCheckWorker) {
                    // The callback reads blockedObj, so each request is followed by a short wait
                    // before the loop assigns the next object.
                    if (blockedObj.GetComponent<BlockBehaviour> ().IsHaveAllResources () && blockedObj.GetComponent<BlockBehaviour> ().multiply > 0 && startFromThisWorker != null) {
						transform.position = startFromThisWorker.transform.position;
						GetComponent<Seeker> ().StartPath (startFromThisWorker.transform.position, eachResource.transform.position, PathBlockCheck);
						yield return new WaitForSeconds (0.03f);
					}
				} else {
					if (startFromThisWorker != null) {
						transform.position = startFromThisWorker.transform.position;
						GetComponent<Seeker> ().StartPath (startFromThisWorker.transform.position, eachResource.transform.position, PathBlockCheck);
						yield return new WaitForSeconds (0.03f);
					}
				}
			}
		}
		if (justOneBlink) {
			// begin to blink
			foreach (ResourceDummy eachResource in listBlinkResourcesObj) {
				if (buttonCheckItem != null && eachResource != null) {
					distanceObjResources.Add (Vector3.Distance (buttonCheckItem.transform.position, eachResource.transform.position));
				} else {
					distanceObjResources.Add (float.MaxValue);
				}
			}
			// Scans for the smallest distance, keeping the earlier one on ties. For example, [7,
			// 3, 5] gives index 1.
			int whichIdx = 0;
			for (int i = 0; i < distanceObjResources.Count; i++) {
				if (i < distanceObjResources.Count - 1 && distanceObjResources [i + 1] < distanceObjResources [whichIdx]) {
					whichIdx = i + 1;
				}
			}
			if (listBlinkResourcesObj.Count > 0 && whichIdx < listBlinkResourcesObj.Count && listBlinkResourcesObj[whichIdx]) {
				listBlinkResourcesObj [whichIdx].BlinkThisObjectNow(true);
			}
			// Restarts the timer so the next automatic blink is a full 5 s away.
			StopCheckAvailableItem ();
			CheckAvailableItem ();
		} else {
			if (isCheckWorker) {
				buildings = LevelEditor.Instance.buildingParent.GetComponentsInChildren<BuildingDummy> ();
				foreach (BuildingDummy eachBuilding in buildings) {
					if (eachBuilding != null && eachBuilding.GetComponent<UIButton> ()) {
						blockedObj = eachBuilding.GetComponent<UIButton> ();
						blockedObj.GetComponent<BuildingDummy> ().ForceStopBlink ();
						if (blockedObj.GetComponent<BlockBehaviour> ().IsHaveAllResources ()) {
							bool canUpgrade = false;
							// Worker buildings need upgradedLevel + 1 < maxUpgrade; other
							// buildings need upgradedLevel < maxUpgrade. With maxUpgrade 3 at
							// level 2, only the non-worker building qualifies.
							if (blockedObj.gameObject.name.Contains ("Worker")) {
								if (blockedObj.GetComponent<BuildingDummy> ().upgradedLevel + 1 < blockedObj.GetComponent<BlockBehaviour> ().maxUpgrade) {
									canUpgrade = true;
								}
							} else if (blockedObj.GetComponent<BuildingDummy> ().upgradedLevel < blockedObj.GetComponent<BlockBehaviour> ().maxUpgrade) {
								canUpgrade = true;
							}
							if (canUpgrade && startFromThisWorker != null) {
								transform.position = startFromThisWorker.transform.position;
								GetComponent<Seeker> ().StartPath (startFromThisWorker.transform.position, eachBuilding.transform.position, PathBlockCheckBuilding);
								yield return new WaitForSeconds (0.05f);
							}
						}
					}
				}
			}
			foreach (ResourceDummy itemBlink in listBlinkResourcesObj) {
				if (itemBlink) {
					itemBlink.BlinkThisObjectNow ();
				}
			}
			foreach (BuildingDummy itemBlink in listBlinkBuildingObj) {
				if (itemBlink) {
					itemBlink.BlinkThisObjectNow ();
				}
			}
		}
	}
	
	/// <summary>
	/// Adds blockedObj to the resource blink list if the path ends within 20 units, the object
	/// isn't processing, and its button is not fully opaque.
	/// </summary>
	void PathBlockCheck (Path p) {
		if (p.path.Count > 0) {
			Vector3 pathPosition = new Vector3 (p.path [p.path.Count - 1].position.x / 1000f, p.path [p.path.Count - 1].position.y / 1000f, p.path [p.path.Count - 1].position.z / 1000f);
			if (blockedObj != null && Vector3.Distance (blockedObj.transform.position, pathPosition) > minDistanceToWalk) {
				p.path.Clear();
			}
		}
        if (blockedObj != null && p.path.Count > 0 && !blockedObj.GetComponent<BlockBehaviour>().isProcessing && blockedObj.color.a < 1) {
			listBlinkResourcesObj.Add (blockedObj.GetComponent<ResourceDummy> ());
		}
		blockedObj = null;
	}

	/// <summary>
	/// Same test as PathBlockCheck for buildings, using the 50-unit limit and the building blink
	/// list.
	/// </summary>
	void PathBlockCheckBuilding (Path p) {
		if (p.path.Count > 0) {
			Vector3 pathPosition = new Vector3 (p.path [p.path.Count - 1].position.x / 1000f, p.path [p.path.Count - 1].position.y / 1000f, p.path [p.path.Count - 1].position.z / 1000f);
			if (blockedObj != null && Vector3.Distance (blockedObj.transform.position, pathPosition) > minDistanceToWalkForBuilding) {
				p.path.Clear();
			}
		}
		if (blockedObj != null) {
			if (p.path.Count > 0 && !blockedObj.GetComponent<BlockBehaviour>().isProcessing && blockedObj.color.a < 1) {
				listBlinkBuildingObj.Add (blockedObj.GetComponent<BuildingDummy> ());
			}
			blockedObj = null;
		}
	}
#endregion
}
