/*
 * Switches the level editor into objective, worker-status and upgrade modes, spawns draggable
 * characters into the isometric scene, saves the scene into EditorStructure, and runs worker
 * dispatch and the win sequence. Spawned characters are kept in the worker, wizard, goblin and
 * witch lists, which SaveEditor, CheckTrapped, CheckTotalWorkerWaiting and WinGotoObject read
 * later. Dispatch has two stages. CheckCloserDistance gathers distance entries in workerDistance,
 * sends the nearest idle character, and adds to a building's waiting count.
 * CheckTotalWorkerWaiting then releases the waiting group once enough workers have gathered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class LevelEditor : MonoBehaviour 
{
	public void EditObjective()
	{
        // FindGameObjectWithTag returns null when no object has this tag, so GetComponent then
        // throws and the mode below is never set.
        GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<AddPointMover>().isActive = true;

		// EditObjective, SetWorkerStatus and SetMaxUpgrade differ only in this EditorMode value.
		// Each also turns on the camera's AddPointMover and hides all three panels.
		GlobalDefines.Instance.EditorMode = EditorMode.Objective;
		buildingPanel.Dismiss();
		resourcePanel.Dismiss();
		leftPanel.Dismiss();
	}

	public void SetWorkerStatus()
	{
        GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<AddPointMover>().isActive = true;

		GlobalDefines.Instance.EditorMode = EditorMode.Worker;
		buildingPanel.Dismiss();
		resourcePanel.Dismiss();
		leftPanel.Dismiss();
	}

	public void SetMaxUpgrade()
	{
        GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<AddPointMover>().isActive = true;

		GlobalDefines.Instance.EditorMode = EditorMode.Upgrade;
		buildingPanel.Dismiss();
		resourcePanel.Dismiss();
		leftPanel.Dismiss();
	}

	public void SpawnWorker()
	{
		// The as cast yields null when the loaded asset is not a GameObject. Then nothing is
		// registered, but the left panel is still dismissed.
		GameObject newWorker = Instantiate(Resources.Load("Worker")) as GameObject;
		if (newWorker != null)
		{
			newWorker.name = "Worker";
			// The new instance starts out in the dragging state. Its button's value-changed
			// delegate sends later clicks to SetDragitem.
			newWorker.GetComponentInChildren<DraggingMover>().isDragging = true;
            newWorker.GetComponentInChildren<UIButton>().SetValueChangedDelegate(SetDragitem);
			// Parenting under isometricParent keeps the character with the rest of the placed
			// scene objects.
			newWorker.transform.parent = isometricParent.transform;
			// Only characters in this list are written as Part.Worker by SaveEditor, checked by
			// CheckTrapped and moved by WinGotoObject.
			worker.Add(newWorker.GetComponent<CharacterBehavior>());
		}

		leftPanel.Dismiss();
	}

	public void SpawnWizard()
	{
		GameObject newWizard = Instantiate(Resources.Load("Wizard")) as GameObject;
		if (newWizard != null)
		{
			newWizard.name = "Wizard";
			newWizard.GetComponentInChildren<DraggingMover>().isDragging = true;
            newWizard.GetComponentInChildren<UIButton>().SetValueChangedDelegate(SetDragitem);
			newWizard.transform.parent = isometricParent.transform;
			// The wizard list is read by SaveEditor, CheckTrapped and WinGotoObject.
			wizard.Add(newWizard.GetComponent<CharacterBehavior>());
		}
		leftPanel.Dismiss();
	}

	public void SpawnGoblin()
	{
		GameObject newGoblin = Instantiate(Resources.Load("Goblin")) as GameObject;
		if (newGoblin != null)
		{
			newGoblin.name = "Goblin";
			newGoblin.GetComponentInChildren<DraggingMover>().isDragging = true;
            newGoblin.GetComponentInChildren<UIButton>().SetValueChangedDelegate(SetDragitem);
			newGoblin.transform.parent = isometricParent.transform;
			// In this class, the goblin list is read only when SaveEditor writes Part.Goblin
			// entries.
			goblin.Add(newGoblin.GetComponent<CharacterBehavior>());
		}
		leftPanel.Dismiss();
	}

	public void SpawnWitch()
	{
		GameObject newWitch = Instantiate(Resources.Load("Witch")) as GameObject;
		if (newWitch != null)
		{
			newWitch.name = "Witch";
			newWitch.GetComponentInChildren<DraggingMover>().isDragging = true;
            newWitch.GetComponentInChildren<UIButton>().SetValueChangedDelegate(SetDragitem);
			newWitch.transform.parent = isometricParent.transform;
			// In this class, the witch list is read only when SaveEditor writes Part.Witch
			// entries.
			witch.Add(newWitch.GetComponent<CharacterBehavior>());
		}
		leftPanel.Dismiss();
	}

	public void SaveEditor()
	{
		// Clearing first makes each save a full snapshot, so saving twice does not duplicate
		// entries.
		EditorStructure.editor.Clear();

        // int.Parse throws on empty or non-numeric text. That ends the save before
        // EditorStructure.Save runs, with the editor list already cleared.
        EditorStructure.resourceDefaultValue.food = int.Parse(GameObject.Find("FoodValue").GetComponent<UITextField>().Text);
        EditorStructure.resourceDefaultValue.wood = int.Parse(GameObject.Find("WoodValue").GetComponent<UITextField>().Text);
        EditorStructure.resourceDefaultValue.gold = int.Parse(GameObject.Find("GoldValue").GetComponent<UITextField>().Text);
        EditorStructure.resourceDefaultValue.stone = int.Parse(GameObject.Find("StoneValue").GetComponent<UITextField>().Text);
        EditorStructure.resourceDefaultValue.mana = int.Parse(GameObject.Find("ManaValue").GetComponent<UITextField>().Text);

        // The day-and-night duration is stored as the raw field text, not parsed.
        EditorStructure.timeForDayAndNight = UserInterface.Instance.dayAndNight.Text;

		foreach (UIButton each in resourcesParent.GetComponentsInChildren<UIButton>())
		{
			// These are substring tests, so any name containing Base, Button or Shadow is skipped,
			// not just exact matches.
			if (!each.name.Contains("Base") && !each.name.Contains("Button") && !each.name.Contains("Shadow"))
			{
                // Teleports store only name, position and horizontal scale, so they are never
                // asked for a BlockBehaviour.
                if (!each.name.Contains("Teleport"))
                {
                    // Every other resource must carry a BlockBehaviour, because each field calls
                    // GetComponent on it again. Only this branch also saves give2 and
                    // setObjective.
                    Item resData = new Item
                    {
                        part = Part.Resource,
                        name = each.name,
                        x = each.transform.position.x,
                        y = each.transform.position.y,
                        z = each.transform.position.z,
                        scaleX = each.transform.localScale.x,
                        needWorker = each.GetComponent<BlockBehaviour>().workerNeeded,
                        needFood = each.GetComponent<BlockBehaviour>().foodNeeded,
                        needGold = each.GetComponent<BlockBehaviour>().goldNeeded,
                        needWood = each.GetComponent<BlockBehaviour>().woodNeeded,
                        needStone = each.GetComponent<BlockBehaviour>().stoneNeeded,
                        needMana = each.GetComponent<BlockBehaviour>().manaNeeded,
                        give = each.GetComponent<BlockBehaviour>().gives,
                        give2 = each.GetComponent<BlockBehaviour>().gives2,
                        hidden = each.GetComponent<BlockBehaviour>().hidden,
                        setObjective = each.GetComponent<BlockBehaviour>().setObjective
                    };
                    EditorStructure.editor.Add(resData);
                }
                else
                {
                    Item resData = new Item
                    {
                        part = Part.Resource,
                        name = each.name,
                        x = each.transform.position.x,
                        y = each.transform.position.y,
                        z = each.transform.position.z,
                        scaleX = each.transform.localScale.x
                    };
                    EditorStructure.editor.Add(resData);
                }
			}
		}

		// Characters placed under resourcesParent are saved as Part.Resource. The spawned
		// characters in the worker, wizard, goblin and witch lists are saved separately below.
		foreach (CharacterBehavior each in resourcesParent.GetComponentsInChildren<CharacterBehavior>())
		{
			Item resData = new Item
			{
				part = Part.Resource,
				name = each.name,
				x = each.transform.position.x,
				y = each.transform.position.y,
				z = each.transform.position.z,
				scaleX = each.transform.localScale.x
			};

            // Only child buttons whose names contain FairyButton, TrollButton or SellerButton
            // carry this character's costs.
            var costButtons = from btn
                        in each.GetComponentsInChildren<UIButton>()
                      where btn.name.Contains("FairyButton") || btn.name.Contains("TrollButton") || btn.name.Contains("SellerButton")
                      select btn;

            // The break means only the first matching button is copied. With no match, the cost
            // fields keep their defaults. give2 and setObjective are never copied here.
            foreach (UIButton costButton in costButtons)
            {
                resData.needWorker = costButton.GetComponent<BlockBehaviour>().workerNeeded;
                resData.needFood = costButton.GetComponent<BlockBehaviour>().foodNeeded;
                resData.needGold = costButton.GetComponent<BlockBehaviour>().goldNeeded;
                resData.needWood = costButton.GetComponent<BlockBehaviour>().woodNeeded;
                resData.needStone = costButton.GetComponent<BlockBehaviour>().stoneNeeded;
                resData.needMana = costButton.GetComponent<BlockBehaviour>().manaNeeded;
                resData.give = costButton.GetComponent<BlockBehaviour>().gives;
                resData.hidden = costButton.GetComponent<BlockBehaviour>().hidden;
                break;
            }
                        
			EditorStructure.editor.Add(resData);
		}

		// Building entries set no part, so part keeps its default value. Only names containing
		// Base are skipped. Poison, maxUpgrade and startLevel are saved only for buildings.
		foreach (UIButton each in buildingParent.GetComponentsInChildren<UIButton>())
		{
            if (!each.name.Contains("Base")) 
			{
				Item buildingData = new Item
				{
					name = each.name,
					x = each.transform.position.x,
					y = each.transform.position.y,
					z = each.transform.position.z,
					scaleX = each.transform.localScale.x,
					needWorker = each.GetComponent<BlockBehaviour>().workerNeeded
					,
					needFood = each.GetComponent<BlockBehaviour>().foodNeeded,
					needGold = each.GetComponent<BlockBehaviour>().goldNeeded,
					needWood = each.GetComponent<BlockBehaviour>().woodNeeded,
					needStone = each.GetComponent<BlockBehaviour>().stoneNeeded,
					needMana = each.GetComponent<BlockBehaviour>().manaNeeded,
					give = each.GetComponent<BlockBehaviour>().gives,
					poison = each.GetComponent<BlockBehaviour>().poison,
					maxUpgrade = each.GetComponent<BlockBehaviour>().maxUpgrade,
					startLevel = each.GetComponent<BlockBehaviour>().startLevel,
					hidden = each.GetComponent<BlockBehaviour>().hidden,
                    setObjective = each.GetComponent<BlockBehaviour>().setObjective
				};
				EditorStructure.editor.Add(buildingData);
			}
		}


		// Entries are written in a fixed order: resources, resource characters, buildings, then
		// workers, wizards, goblins and witches. Each character keeps its current charStatus, but
		// no scale is stored.
		foreach (CharacterBehavior eachWorker in worker)
		{
			Item workerData = new Item
			{
				part = Part.Worker,
				name = "Worker",
				stat = eachWorker.charStatus,
				x = eachWorker.transform.position.x,
				y = eachWorker.transform.position.y,
				z = eachWorker.transform.position.z,
			};
			EditorStructure.editor.Add(workerData);
		}

		foreach (CharacterBehavior eachWizard in wizard)
		{
			Item wizardData = new Item
			{
				part = Part.Wizard,
				name = "Wizard",
				stat = eachWizard.charStatus,
				x = eachWizard.transform.position.x,
				y = eachWizard.transform.position.y,
				z = eachWizard.transform.position.z,
			};
			EditorStructure.editor.Add(wizardData);
		}
		
		foreach (CharacterBehavior eachGoblin in goblin)
		{
			Item goblinData = new Item
			{
				part = Part.Goblin,
				name = "Goblin",
				stat = eachGoblin.charStatus,
				x = eachGoblin.transform.position.x,
				y = eachGoblin.transform.position.y,
				z = eachGoblin.transform.position.z,
			};
			EditorStructure.editor.Add(goblinData);
		}

		foreach (CharacterBehavior eachWitch in witch)
		{
			Item witchData = new Item
			{
				part = Part.Witch,
				name = "Witch",
				stat = eachWitch.charStatus,
				x = eachWitch.transform.position.x,
				y = eachWitch.transform.position.y,
				z = eachWitch.transform.position.z,
			};
			EditorStructure.editor.Add(witchData);
		}

		// Persists the rebuilt editor list along with the default resources and day-and-night text
		// set above.
		EditorStructure.Save();
	}

    public void CheckTrappedWorker(Vector3 targetPos)
    {
        // Running this as a coroutine lets the 0.3 s pauses between path checks pass without
        // blocking the caller.
        StartCoroutine(CheckTrapped(targetPos));
    }

    IEnumerator CheckTrapped(Vector3 targetPos)
    {
        // Workers are checked only when HaveWorker is below the list count. With three workers and
        // HaveWorker of 3, the loop is skipped.
        if (worker.Count > 0 && GlobalDefines.Instance.HaveWorker < worker.Count)
        {
            for (int i = 0; i < worker.Count; i++)
            {
                // The null test skips list entries whose objects have been destroyed.
                if (worker[i] != null && worker[i].charStatus == CharStatus.Trapped)
                {
                    AIChecker.Instance.CheckPathAlreadyClear(worker[i], targetPos);
                    // The pause follows each trapped character only. For 3 trapped workers and 2
                    // trapped wizards, the checks start at about 0, 0.3, 0.6, 0.9 and 1.2 s.
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }
        if (wizard.Count > 0 && GlobalDefines.Instance.HaveWizard < wizard.Count)
        {
            for (int i = 0; i < wizard.Count; i++)
            {
                if (wizard[i] != null && wizard[i].charStatus == CharStatus.Trapped)
                {
                    AIChecker.Instance.CheckPathAlreadyClear(wizard[i], targetPos);
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }
    }
    
    #region Queue System
    public void StoreWorkerDistance(CharacterBehavior whichWorker, int value)
    {
        // Pairs a character with its reported distance for CheckCloserDistance to sort. If
        // workerDistance is null, the entry is dropped.
        DistanceChar entry = new DistanceChar
        {
            charBehave = whichWorker,
            distance = value
        };
        if (workerDistance != null)
        {
            workerDistance.Add(entry);
        }
    }

    /// <summary>
    /// Starts a multi-worker job only when two things hold: the building's waiting count has
    /// reached workerNeeded, and at least that many workers are WaitingToWork at this building
    /// with processBuildingSequence 50.
    /// </summary>
    public bool CheckTotalWorkerWaiting(UIButton buttonProcessItem)
    {
        if (buttonProcessItem.GetComponent<BlockBehaviour>().workerWaitingCount >= buttonProcessItem.GetComponent<BlockBehaviour>().workerNeeded)
        {
            // For example, if workerNeeded is 3 and workerWaitingCount is 3 but only 2 workers are
            // WaitingToWork here at sequence 50, the method returns false and no one is sent.
            int count = worker.Count(eachWorker => ((eachWorker.charStatus == CharStatus.WaitingToWork) && (eachWorker.processBuildingSequence == 50) && (eachWorker.buttonProcessItem == buttonProcessItem)));
            if (count >= buttonProcessItem.GetComponent<BlockBehaviour>().workerNeeded)
            {
                bool leaderChosen = false;
                // The workers counted above are sent; those waiting at another building stay.
                // The first one in list order leads with isHelping false; all the others help.
                foreach (var each in worker)
                {
                    if (each.charStatus != CharStatus.WaitingToWork || each.processBuildingSequence != 50 || each.buttonProcessItem != buttonProcessItem)
                        continue;

                    if (!leaderChosen)
                    {
                        each.isHelping = false;
                        leaderChosen = true;
                    }
                    else
                    {
                        each.isHelping = true;
                    }
                    
                    // LookTarget runs as a coroutine on this LevelEditor, so it stops if this
                    // component is disabled or destroyed.
                    StartCoroutine(each.LookTarget(buttonProcessItem));                        
                }

                // True tells the caller that the whole group has been sent.
                return true;
            }
        }
        return false;
    }
    #endregion

	#region Win Goto Object
	public void WinGotoObject(int level)
	{
		foreach (CharacterBehavior eachWorker in worker)
		{
			// Every worker is frozen and animated at any level. Only levels 17 and 20 also give a
			// destination, so at other levels they simply stop.
			eachWorker.GetComponent<AIPathMod>().canMove = false;
			eachWorker.GetComponentInChildren<Animation>().Play("diam1");
			if (level == 17)
			{
				// Find runs once per character, and each call needs an active object named Boat,
				// or GetComponent throws.
				eachWorker.GoToProcessing(GameObject.Find("Boat").GetComponent<UIButton>());
			}
			else if (level == 20) 
			{
				eachWorker.GoToProcessing(GameObject.Find("AirShip2").GetComponent<UIButton>());
			}
		}
		
		foreach (CharacterBehavior eachWizard in wizard)
		{
			eachWizard.GetComponent<AIPathMod>().canMove = false;
			// Wizards play idle where workers play diam1, and otherwise go to the same target.
			eachWizard.GetComponentInChildren<Animation>().Play("idle");
			if (level == 17)
			{
				eachWizard.GoToProcessing(GameObject.Find("Boat").GetComponent<UIButton>());
			}
			else if (level == 20) 
			{
				eachWizard.GoToProcessing(GameObject.Find("AirShip2").GetComponent<UIButton>());
			}
		}
	}
	#endregion

	#region Win Animation
    /// <summary>
    /// Runs when the last worker or wizard has reached the boat or the airship, while NowLevel is
    /// still the won level (Statistic moves it on only at Continue): 17 and 20, as in WinGotoObject.
    /// </summary>
    public void WinAnimation()
    {
		if (GlobalDefines.Instance.NowLevel == 17)
		{
			// The Boat button's parent is the object that gets replaced; the button itself only
			// locates it.
			var buttonBoat = GameObject.Find("Boat").GetComponent<UIButton>().gameObject;
			GameObject boatComplete = Instantiate(Resources.Load("LevelEditor/Resources/Boat2Complete")) as GameObject;
			if (boatComplete != null)
			{
				boatComplete.name = "Boat2Complete";
				// The completed boat is placed as a sibling of the destroyed parent, at that
				// parent's position, so it takes the same spot.
				boatComplete.transform.parent = buttonBoat.transform.parent.parent;
				boatComplete.transform.position = buttonBoat.transform.parent.position;
				// In By mode the vector is a relative offset: the boat sails off at its own height.
				AnimatePosition.Do(boatComplete, EZAnimation.ANIM_MODE.By,
				                   new Vector3(100, 0, -500), EZAnimation.linear, 6.0f, 0.0f, null, null);
			}
			// Destroying the parent also removes the Boat button beneath it.
			Destroy(buttonBoat.transform.parent.gameObject);

		}
		else if (GlobalDefines.Instance.NowLevel == 20)
		{
			// Unlike the boat, the airship is not swapped for another prefab; the existing object
			// is moved.
			var airship = GameObject.Find("AirShip2").GetComponent<UIButton>().gameObject;
			// In By mode this offset is added to the current position: the airship rises in place.
			AnimatePosition.Do(airship, EZAnimation.ANIM_MODE.By,
			                   new Vector3(0, 270, 0), EZAnimation.linear, 4f, 0.0f, null, null);
		}
    }
	#endregion

    #region Check Closer Distance With Worker
    IEnumerator CheckCloserDistance(IEnumerable<CharacterBehavior> workers, List<UIButton> queue, int idxCheck)
    {
        // Clearing first keeps distances from an earlier round from winning this one.
        workerDistance.Clear();
        foreach (CharacterBehavior each in workers)
        {
            // Only Idle characters are asked for a distance, so busy ones can never be chosen.
            if (each.charStatus != CharStatus.Idle)
                continue;

            each.CheckDistance(queue, idxCheck);
        }

        // The pause gives the distance checks time to report; only entries present once it ends
        // are considered.
        yield return new WaitForSeconds(0.3f);

        // Ascending sort puts the nearest character first. For distances 12, 5 and 30, the one at
        // 5 is sent.
        workerDistance.Sort((DistanceChar s1, DistanceChar s2) => s1.distance.CompareTo(s2.distance));

        if (workerDistance.Count > 0)
        {
            // If the nearest character has sequence 100, no one is sent this round, and the next
            // nearest is not tried.
            if (workerDistance[0].charBehave.sequence != 100)
            {
                // The index is checked against queueItem, the list that is dispatched from, while
                // distances were computed against the queue argument.
                if (!workerDistance[0].charBehave.isHelping && idxCheck < queueItem.Count)
                {
                    // A single-worker building is handed over and removed from the queue at once.
                    if (queueItem[idxCheck].GetComponent<BlockBehaviour>().workerNeeded == 1)
                    {
                        if (workerDistance[0].charBehave.charStatus == CharStatus.Idle)
                        {
                            workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck]);
                            queueItem.RemoveAt(idxCheck);
                        }
                    }
                    else
                    {
                        if (workerDistance[0].charBehave.charStatus == CharStatus.Idle)
                        {
                            Vector3 pos = queueItem[idxCheck].transform.position;

                            // The waiting count rises before a slot is chosen, so the first
                            // arrival gets case 1. At levels other than 20 and 45, it rises with
                            // no move issued.
                            queueItem[idxCheck].GetComponent<BlockBehaviour>().workerWaitingCount++;
                            // Level 20 lines workers up along z relative to the building. With the
                            // building at z 100, slots 1 to 4 are at 140, 120, 100 and 80. A count
                            // above 4 sends no one.
                            if (GlobalDefines.Instance.NowLevel == 20)
                            {
                                switch (queueItem[idxCheck].GetComponent<BlockBehaviour>().workerWaitingCount)
                                {
                                    case 1:
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(pos.x, pos.y, pos.z + 40));
                                        break;
                                    case 2:
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(pos.x, pos.y, pos.z + 20));
                                        break;
                                    case 3:
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(pos.x, pos.y, pos.z));
                                        break;
                                    case 4:
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(pos.x, pos.y, pos.z - 20));
                                        break;
                                }
                            }
                            else if (GlobalDefines.Instance.NowLevel == 45)
                            {
                                // Level 45 uses fixed x and z positions and takes only y from the
                                // building.
                                switch (queueItem[idxCheck].GetComponent<BlockBehaviour>().workerWaitingCount)
                                {
                                    case 1: 
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(-45, pos.y, -5));
                                        break;
                                    case 2:
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(-40, pos.y, -20));
                                        break;
                                    case 3:
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(-20, pos.y, -40));
                                        break;
                                    case 4:
                                        workerDistance[0].charBehave.GoToProcessing(queueItem[idxCheck], new Vector3(0, pos.y, -55));
                                        break;
                                }
                            }
                            
                            // Once as many workers are waiting as this building needs, remove it from the queue
                            if (queueItem[idxCheck].GetComponent<BlockBehaviour>().workerWaitingCount >= queueItem[idxCheck].GetComponent<BlockBehaviour>().workerNeeded)
                            {
                                // Removing at idxCheck shifts later queue items down, so the same
                                // index now points at the next building.
                                queueItem.RemoveAt(idxCheck);
                            }
                        }
                    }
                }                
            }
        }

        // The sequence field is reset on every path once the wait has passed, whether or not
        // anyone was sent.
        sequence = 0;
    }

    #endregion
}
