/*
 * Switches the level editor between editing and playing. PlayPressed locks the editor UI, saves
 * the layout when in editor status, and resets audio, path points, characters and enemies. It also
 * prices each building through SetBuildingUpgrade and each resource block through
 * SetResourceUpgrade, adding upgrade stars with GenerateStar. ScanMap then locks input and scans
 * the pathfinding graph. BeginToPlay starts RefreshPath, which scans again, unlocks input and lets
 * workers go idle, so it must follow PlayPressed. StopPressed undoes play: it re-enables the
 * editor fields, clears and reloads the stage, and resets every power-up flag.
 */
using System;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

using Ionic.Zip;


public partial class LevelEditor : MonoBehaviour
{ 
	public void PlayPressed(bool editorMode)
	{
		// Cleared here and set back to true only at the end of RefreshPath, so workers cannot
		// start idling before the second graph scan and input unlock.
		workerCanBeginIdle = false;
		UserInterface.Instance.menuPauseBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		
		#region [ ACHIEVEMENT ]
		// The slow-motion count only runs while this achievement's value is 0. It is stopped and
		// then started again, so each press of play starts a new count.
		if (SaveStructure.achievement["33_SlowMo"] == 0)
		{
			TimerBehave.Instance.StopCountSlowMoAchievement();
			TimerBehave.Instance.CountSlowMoAchievement();
		}
		#endregion
		GameObject snowParticles = GameObject.FindGameObjectWithTag("SnowParticles");
		// Snow is emitted only on levels 31 to 40 inclusive and is switched off on every other
		// level.
		if (GlobalDefines.Instance.NowLevel > 30 && GlobalDefines.Instance.NowLevel < 41)
		{
			snowParticles.GetComponent<ParticleEmitter>().emit = true;
		}
		else
			snowParticles.GetComponent<ParticleEmitter>().emit = false;
		
		// Buttons left under pathBlockedParent by an earlier play are destroyed and the list is
		// emptied. After this, listOfPathPoint holds only the points spawned below.
		foreach (UIButton obj in pathBlockedParent.GetComponentsInChildren<UIButton>())
		{
			Destroy(obj.gameObject);
		}
		
		listOfPathPoint.Clear();
		// Spawns 200 pooled path points named PathPoint1 to PathPoint200, each parked at its own
		// depth: point 5 sits at y = -1004. A null spawn is skipped, so the list can end up
		// shorter than 200.
		for (int i = 0; i < 200; i++)
		{
			Transform obj = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn(spawnPathPoint);
			if(obj != null){
				obj.name = "PathPoint" + (i+1);
				obj.transform.parent = pathBlockedParent.transform;
				obj.transform.position = new Vector3(0, -1000 - i, 0);
				obj.transform.localEulerAngles = new Vector3(30, 45f, 0);
				listOfPathPoint.Add(obj.GetComponent<UIButton>());
			}
		}

		// The integer overload of Random.Range excludes its maximum, so this picks BGM1, BGM2 or
		// BGM3.
		chosenBGM = "BGM" + UnityEngine.Random.Range (1, 4);
		AudioMaxi.PlayBGM(chosenBGM);	

		// Levels 1-20 get forest ambience, 21-30 desert, 31-40 snow and 41-45 forest again. Level
		// 46 and above start no ambience here.
		if (GlobalDefines.Instance.NowLevel < 21)
			AudioMaxi.PlayAmbience("ambience_forest");
		else if (GlobalDefines.Instance.NowLevel < 31)
			AudioMaxi.PlayAmbience("ambience_desert");
		else if (GlobalDefines.Instance.NowLevel < 41)
			AudioMaxi.PlayAmbience("ambience_snow");
		else if (GlobalDefines.Instance.NowLevel < 46)
			AudioMaxi.PlayAmbience("ambience_forest");

		bg[1].GetComponent<exSprite>().color = new Color(1f, 1f, 1f, 1);
		queueItem.Clear();
		// Editable during editing but locked for play. Its text is read just below as the
		// day/night schedule.
		UserInterface.Instance.dayAndNight.controlIsEnabled = false;
		PowerUpBehave.Instance.GeneratePowerUp();
		
		timeForDayAndNight = UserInterface.Instance.dayAndNight.Text;
		// The schedule applies only above level 2, and only when Module.GetItemCount of the text
		// on "+" reaches TimerBehave's idxPointerTime. If the entry from GetItemPos at that index
		// contains "n" in any case, SetDayTime runs; otherwise both night backgrounds are hidden.
		if (GlobalDefines.Instance.NowLevel > 2 && Module.GetItemCount(timeForDayAndNight, "+") >= TimerBehave.Instance.idxPointerTime)
		{
			if (Module.GetItemPos(timeForDayAndNight, TimerBehave.Instance.idxPointerTime, "+").ToLower().Contains("n"))
			{
				SetDayTime();
			}
			else
			{
				bgNight[0].gameObject.SetActive(false);
				bgNight[1].gameObject.SetActive(false);
			}
		}

		// Runs after the day/night branch, so it sees isNightMode as that branch left it.
		SetItemAvailableAtNightOnly(isNightMode);

		// Resource fields stay read-only during play; StopPressed turns them back on.
		GameObject.Find("FoodValue").GetComponent<UITextField>().controlIsEnabled = false;
		GameObject.Find("WoodValue").GetComponent<UITextField>().controlIsEnabled = false;
		GameObject.Find("GoldValue").GetComponent<UITextField>().controlIsEnabled = false;
		GameObject.Find("StoneValue").GetComponent<UITextField>().controlIsEnabled = false;
		GameObject.Find("ManaValue").GetComponent<UITextField>().controlIsEnabled = false;

		playMode.Hide(true);
		GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<AddPointMover>().isActive = false;

		// The layout is saved before SetToPlayMode and the loops below change names, levels and
		// positions. This happens only in Editor status.
		if (GlobalDefines.Instance.GameStatus == GameStatus.Editor)
			SaveEditor();

		SetToPlayMode();
		
		// Both counters restart at zero and count only untrapped characters. With three workers,
		// one of them trapped, HaveWorker ends at 2.
		GlobalDefines.Instance.HaveWorker = 0;
		GlobalDefines.Instance.HaveWizard = 0;
		foreach (CharacterBehavior eachWorker in worker)
		{
			eachWorker.transform.eulerAngles = new Vector3(0, 225f, 0);
			if (eachWorker.charStatus != CharStatus.Trapped)
				GlobalDefines.Instance.HaveWorker++;
		}
		foreach (CharacterBehavior eachWizard in wizard)
		{
			eachWizard.transform.eulerAngles = new Vector3(0, 225f, 0);
			if (eachWizard.charStatus != CharStatus.Trapped)
				GlobalDefines.Instance.HaveWizard++;
		}

		// save the check point
		if (worker.Count > 0)
		{
			// Only the first worker's and first wizard's positions are recorded. They stay
			// unchanged when the lists are empty.
			workerHouseCheckPoint = worker[0].transform.position;
		}
		
		if (wizard.Count > 0)
			wizardStandingPos = wizard[0].transform.position;




		foreach (BuildingDummy buildingObj in buildingParent.GetComponentsInChildren<BuildingDummy>())
		{
			// Every building whose name contains "Worker" overwrites workerHousePos, so the last
			// one visited wins. Its start level is capped from 3 to 2.
			if (buildingObj.name.Contains("Worker"))
			{
				workerHousePos = buildingObj.transform.position;
				
				if (buildingObj.GetComponent<BlockBehaviour>().startLevel == 3)
				{
					buildingObj.GetComponent<BlockBehaviour>().startLevel = 2;
				}
			}
			
			// setting tower poisoned
			if (buildingObj.GetComponent<BlockBehaviour>().poison > 0)
			{
				buildingObj.tag = "Poison";
				SetPoison(buildingObj.GetComponent<UIButton>());
			}
			
			// upgradedLevel is startLevel minus 1, and the name gets a level suffix before
			// UpgradeBuilding. A Wood building with startLevel 3 gets upgradedLevel 2 and a "2"
			// suffix. A Worker building gets the suffix "2" only at startLevel 2, and none at
			// startLevel 1.
			if (buildingObj.GetComponent<BlockBehaviour>().startLevel > 0)
			{
				buildingObj.upgradedLevel = buildingObj.GetComponent<BlockBehaviour>().startLevel - 1;
				
				if (buildingObj.name.Contains("Worker"))
				{
					if (buildingObj.GetComponent<BlockBehaviour>().startLevel == 2)
					{
						buildingObj.name += buildingObj.GetComponent<BlockBehaviour>().startLevel;	
					}
				}
				else
				{
					buildingObj.name += (buildingObj.GetComponent<BlockBehaviour>().startLevel - 1);
				}
				UpgradeBuilding(buildingObj.GetComponent<UIButton>(), true);
			} 
			else if(!buildingObj.name.Contains("ManaWell") && !buildingObj.name.Contains("CampVillian"))
				GenerateStar(buildingObj.GetComponent<UIButton>());
			
			// A hidden building keeps its slot but becomes invisible and unclickable, and is
			// lifted 1000 units up. GenerateStar runs earlier in the same iteration, so refStar
			// can already be set and is lifted with it.
			if (buildingObj.GetComponent<BlockBehaviour>().hidden)
			{
				foreach (UIButton btn in buildingObj.GetComponentsInChildren<UIButton>())
				{
					btn.GetComponent<MeshRenderer>().enabled = false;
				}
				
				buildingObj.GetComponent<BoxCollider>().enabled = false;
				buildingObj.transform.position = new Vector3(buildingObj.transform.position.x, buildingObj.transform.position.y + 1000, buildingObj.transform.position.z);
				if (buildingObj.refStar != null)
					buildingObj.refStar.transform.position = new Vector3(buildingObj.refStar.transform.position.x, buildingObj.refStar.transform.position.y + 1000, buildingObj.refStar.transform.position.z);
			}
			
			// Runs last for each building, so the prices use the upgradedLevel set above. The
			// suffixes added to names do not break the Contains checks it performs.
			SetBuildingUpgrade(buildingObj.GetComponent<BlockBehaviour>(), buildingObj.upgradedLevel);
		}

		foreach (AIPathMod resources in resourcesParent.GetComponentsInChildren<AIPathMod>())
		{
			resources.transform.localEulerAngles = new Vector3(0, 225f, 0);
			resources.GetComponentInChildren<Animation>().Play("idle");
		}
		
		// set kayu batu tertimbun
		foreach (BlockBehaviour blocks in resourcesParent.GetComponentsInChildren<BlockBehaviour>())
		{
			if (blocks.hidden)
			{
				foreach (UIButton btn in blocks.GetComponentsInChildren<UIButton>())
				{
					btn.GetComponent<MeshRenderer>().enabled = false;
				}
				
				blocks.GetComponent<BoxCollider>().enabled = false;
				
				if (GlobalDefines.Instance.NowLevel == 7)
					blocks.transform.position = new Vector3(blocks.transform.position.x, blocks.transform.position.y + 1000, blocks.transform.position.z);
			}
			
			SetResourceUpgrade(blocks.GetComponentInChildren<BlockBehaviour>());
		}
		
		// Trapped workers keep their status but still play the "diam1" animation like the rest.
		foreach (CharacterBehavior eachWorker in worker)
		{
			if (eachWorker.charStatus != CharStatus.Trapped)
				eachWorker.charStatus = CharStatus.Idle;
			eachWorker.GetComponentInChildren<Animation>().Play("diam1");
		}

		// Goblins are frozen at their placed position with their "Button" children disabled and
		// their skin and shadow hidden. Their spawn sequence is set to 100 and their status to
		// Idle.
		foreach (CharacterBehavior goblinCB in goblin)
		{
			goblinCB.startPosition = goblinCB.transform.position;

			foreach(UIButton goblinChildUIB in goblinCB.GetComponentsInChildren<UIButton>())
			{
				if (goblinChildUIB.name.Contains("Button"))
				{
					goblinChildUIB.GetComponent<BoxCollider>().enabled = false;
					goblinChildUIB.controlIsEnabled = false;
				}
			}
			
			goblinCB.GetComponent<EnemySpawnBehave>().sequence = 100;
			goblinCB.charStatus = CharStatus.Idle;
			goblinCB.characterSkin.enabled = false;
			goblinCB.charShadow.Hide(true);

			// Only on level 28 does the goblin skin material draw at render queue 3600.
			if (GlobalDefines.Instance.NowLevel == 28)
			{
				goblinCB.characterSkin.renderer.material.renderQueue = 3600;
			}
		}
		
		// Witches get the same setup as goblins, without the render-queue change.
		foreach (CharacterBehavior witchCB in witch)
		{
			witchCB.startPosition = witchCB.transform.position;

			foreach(UIButton witchChildUIB in witchCB.GetComponentsInChildren<UIButton>())
			{
				if (witchChildUIB.name.Contains("Button"))
				{
					witchChildUIB.GetComponent<BoxCollider>().enabled = false;
					witchChildUIB.controlIsEnabled = false;
				}
			}
			
			witchCB.GetComponent<EnemySpawnBehave>().sequence = 100;
			witchCB.charStatus = CharStatus.Idle;
			witchCB.characterSkin.enabled = false;
			witchCB.charShadow.Hide(true);
		}
		
		// Teleport and BrokenPath objects move to the "Item" layer and their editor sprites are
		// hidden.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Teleport"))
		{
			go.layer = LayerMask.NameToLayer("Item");
			go.GetComponentInChildren<PackedSprite>().Hide(true);
		}
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("BrokenPath"))
		{
			go.layer = LayerMask.NameToLayer("Item");
			go.GetComponentInChildren<PackedSprite>().Hide(true);
		}

		if (GlobalDefines.Instance.NowLevel == 7)
			trollStatus = "Feed";

		// The objective coroutine and ScanMap are both started here and run side by side.
		StartCoroutine(UserInterface.Instance.ShowObjective(GlobalDefines.Instance.NowLevel));

		StartCoroutine(ScanMap(editorMode));
	}

	/// <summary>
	/// Input is locked before the scan and stays locked after this coroutine ends. Only RefreshPath
	/// unlocks it.
	/// </summary>
	IEnumerator ScanMap(bool isEditor)
	{
		UIManager.instance.LockInput();
		AstarPath.active.Scan();
		AudioMaxi.FadeInBGM();
		AIChecker.Instance.CheckAndStorePositionPath();
		// After a 1.1 second wait, the click-to-start prompt appears only when called in editor
		// mode.
		yield return new WaitForSeconds(1.1f);

		if(isEditor)
			UserInterface.Instance.ShowClickToStart();
	}

	/// <summary>
	/// Meant to follow PlayPressed. The graph is scanned a second time before input is unlocked.
	/// </summary>
	public void BeginToPlay()
	{
		StartCoroutine(RefreshPath());
	}

	IEnumerator RefreshPath()
	{
		// Waits half a second before rescanning, then unlocks input and lets workers begin idling,
		// in that order.
		yield return new WaitForSeconds(0.5f);
		AstarPath.active.Scan();
		UIManager.instance.UnlockInput();
		workerCanBeginIdle = true;
	}
	
	/// <summary>
	/// Sets costs and yield from the first branch whose name check matches, so branch order
	/// matters. A name containing both "Wizard" and "Tower" gets the Wizard values. Names or levels
	/// with no branch leave the values unchanged.
	/// </summary>
	void SetBuildingUpgrade(BlockBehaviour obj, int level)
	{
		if (obj.name.Contains("AirShip"))
		{
			// Only AirShip sets workerNeeded, requiring 2 workers at level 0 and 4 at level 1.
			if (level == 0)
			{
				obj.workerNeeded = 2;
				obj.foodNeeded = 0;
				obj.woodNeeded = 150;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 0;
			}
			else if (level == 1)
			{
				obj.workerNeeded = 4;
				obj.foodNeeded = 0;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 150;
				obj.goldNeeded = 100;
				obj.gives = 0;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 0;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 0;
			}
		}
		else if (obj.name.Contains("CampVillian"))
		{
			// CampVillian costs the same at every level.
			if (level == 0)
			{
				obj.foodNeeded = 10;
				obj.woodNeeded = 10;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 5;
				obj.gives = 0;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 10;
				obj.woodNeeded = 10;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 5;
				obj.gives = 0;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 10;
				obj.woodNeeded = 10;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 5;
				obj.gives = 0;
			}
		}
		else if (obj.name.Contains("Worker"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 8;
				obj.woodNeeded = 10;
				obj.stoneNeeded = 8;
				obj.goldNeeded = 8;
				obj.gives = 2;
			}
			else if (level == 2)
			{
				// At the top Worker level only gives changes; the needed amounts keep whatever
				// values they already had.
				obj.gives = 3;
			}
		}
		else if (obj.name.Contains("Wood"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 1;
				obj.woodNeeded = 2;
				obj.stoneNeeded = 1;
				obj.goldNeeded = 0;
				obj.gives = 0;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 6;
				obj.stoneNeeded = 3;
				obj.goldNeeded = 3;
				obj.gives = 3;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 10;
				obj.woodNeeded = 10;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 6;
				obj.gives = 5;
			}
			else if (level == 3)
			{
				// The highest level of each production building sets only its yield, leaving the
				// previous needed amounts in place.
				obj.gives = 8;
			}
		}
		else if (obj.name.Contains("Wizard"))
		{
			// Wizard, Market and Tower cost the same at every level they handle.
			if (level == 0)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
			else if (level == 3)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
		}
		else if (obj.name.Contains("Market"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 2;
				obj.woodNeeded = 3;
				obj.stoneNeeded = 3;
				obj.goldNeeded = 0;
				obj.gives = 1;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 2;
				obj.woodNeeded = 3;
				obj.stoneNeeded = 3;
				obj.goldNeeded = 0;
				obj.gives = 1;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 2;
				obj.woodNeeded = 3;
				obj.stoneNeeded = 3;
				obj.goldNeeded = 0;
				obj.gives = 1;
			}
			else if (level == 3)
			{
				obj.foodNeeded = 2;
				obj.woodNeeded = 3;
				obj.stoneNeeded = 3;
				obj.goldNeeded = 0;
				obj.gives = 1;
			}
		}
		else if (obj.name.Contains("House"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 1;
				obj.woodNeeded = 2;
				obj.stoneNeeded = 2;
				obj.goldNeeded = 2;
				obj.gives = 0;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 2;
				obj.woodNeeded = 4;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 2;
				obj.gives = 2;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 6;
				obj.woodNeeded = 10;
				obj.stoneNeeded = 8;
				obj.goldNeeded = 8;
				obj.gives = 4;
			}
			else if (level == 3)
			{
				obj.gives = 8;
			}
		}
		else if (obj.name.Contains("Tower"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 4;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 5;
				obj.goldNeeded = 4;
				obj.gives = 1;
			}
			else if (level == 3)
			{
				obj.gives = 1;
			}
		}
		else if (obj.name.Contains("Gold"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 1;
				obj.woodNeeded = 1;
				obj.stoneNeeded = 1;
				obj.goldNeeded = 0;
				obj.gives = 0;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 5;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 4;
				obj.goldNeeded = 2;
				obj.gives = 2;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 10;
				obj.woodNeeded = 15;
				obj.stoneNeeded = 10;
				obj.goldNeeded = 6;
				obj.gives = 4;
			}
			else if (level == 3)
			{
				obj.gives = 6;
			}
		}
		else if (obj.name.Contains("Food"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 1;
				obj.woodNeeded = 2;
				obj.stoneNeeded = 1;
				obj.goldNeeded = 0;
				obj.gives = 0;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 5;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 6;
				obj.goldNeeded = 4;
				obj.gives = 3;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 8;
				obj.woodNeeded = 10;
				obj.stoneNeeded = 6;
				obj.goldNeeded = 8;
				obj.gives = 6;
			}
			else if (level == 3)
			{
				obj.gives = 9;
			}
		}
		else if (obj.name.Contains("Stone"))
		{
			if (level == 0)
			{
				obj.foodNeeded = 3;
				obj.woodNeeded = 2;
				obj.stoneNeeded = 1;
				obj.goldNeeded = 0;
				obj.gives = 0;
			}
			else if (level == 1)
			{
				obj.foodNeeded = 6;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 3;
				obj.goldNeeded = 4;
				obj.gives = 3;
			}
			else if (level == 2)
			{
				obj.foodNeeded = 10;
				obj.woodNeeded = 15;
				obj.stoneNeeded = 6;
				obj.goldNeeded = 10;
				obj.gives = 5;
			}
			else if (level == 3)
			{
				obj.gives = 8;
			}
		}
	}

	/// <summary>
	/// Unlike SetBuildingUpgrade, this matches exact names, so a name with any suffix matches no
	/// case and keeps its current values. gives2 is nonzero only for the StoneGold and WoodStone
	/// variants, and falls 3, 2, 1 from the "3" variant down to the plain one.
	/// </summary>
	void SetResourceUpgrade(BlockBehaviour obj)
	{
		switch (obj.name)
		{
			// BlockCastle is the only case that sets poison and manaNeeded.
			case "BlockCastle":
				obj.foodNeeded = 0;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 0;
				obj.gives2 = 0;
				obj.poison = 1;
				obj.manaNeeded = 100;
			break;
			
			case "BlockBigGold":
				obj.foodNeeded = 1;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 2;
				obj.gives2 = 0;
			break;
			
			case "BlockBigStone":
				obj.foodNeeded = 20;
				obj.woodNeeded = 5;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 20;
				obj.gives = 8;
				obj.gives2 = 0;
			break;
			
			case "BlockBridge":
				obj.foodNeeded = 4;
				obj.woodNeeded = 4;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 0;
				obj.gives2 = 0;
			break;
			
			case "BlockRoad2":
				obj.foodNeeded = 4;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 4;
				obj.goldNeeded = 0;
				obj.gives = 0;
				obj.gives2 = 0;
			break;
			
			case "BlockRoad":
				obj.foodNeeded = 2;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 2;
				obj.goldNeeded = 0;
				obj.gives = 0;
				obj.gives2 = 0;
			break;
			
			case "BlockRock3":
				obj.foodNeeded = 8;
				obj.woodNeeded = 4;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 4;
				obj.gives = 6;
				obj.gives2 = 0;
			break;
			
			case "BlockRock2":
				obj.foodNeeded = 5;
				obj.woodNeeded = 2;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 2;
				obj.gives = 4;
				obj.gives2 = 0;
			break;
			
			case "BlockRock":
				obj.foodNeeded = 3;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 1;
				obj.gives = 2;
				obj.gives2 = 0;
			break;

			case "BlockStoneGold3":
				obj.foodNeeded = 12;
				obj.woodNeeded = 4;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 4;
				obj.gives2 = 3;
			break;

			case "BlockStoneGold2":
				obj.foodNeeded = 8;
				obj.woodNeeded = 2;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 3;
				obj.gives2 = 2;
			break;
			
			case "BlockStoneGold":
				obj.foodNeeded = 4;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 2;
				obj.gives2 = 1;
			break;

			case "BlockStone":
				obj.foodNeeded = 3;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 2;
				obj.gives2 = 0;
			break;

			case "BlockWoodStone3":
				obj.foodNeeded = 8;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 4;
				obj.gives2 = 3;
			break;
			
			case "BlockWoodStone2":
				obj.foodNeeded = 6;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 3;
				obj.gives2 = 2;
			break;
			
			case "BlockWoodStone":
				obj.foodNeeded = 4;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 2;
				obj.gives2 = 1;
			break;
			
			case "BlockWood":
				obj.foodNeeded = 1;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 2;
				obj.gives2 = 0;
			break;

			case "BlockBoat":
				obj.foodNeeded = 200;
				obj.woodNeeded = 0;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 0;
				obj.gives = 0;
				obj.gives2 = 0;
			break;
			
			// BlockStone2 is the only resource case that sets workerNeeded.
			case "BlockStone2":
				obj.workerNeeded = 4;
				obj.foodNeeded = 50;
				obj.woodNeeded = 100;
				obj.stoneNeeded = 0;
				obj.goldNeeded = 100;
				obj.gives = 15;
				obj.gives2 = 0;
			break;
		}
	}

	/// <summary>
	/// Builds the upgrade star for a building. AirShip gets none.
	/// </summary>
	public void GenerateStar(UIButton building)
	{
		if (building.name.Contains("AirShip"))
			return;

		UpgradeStarNotice star = (UpgradeStarNotice)Instantiate(Resources.Load("LevelEditor/UpgradeStarHolder", typeof(UpgradeStarNotice)));
		star.name = "UpgradeStarHolder" + building.name;
		star.transform.parent = starNoticeHolder.transform;
		// The building's local position is doubled and turned by the leveling camera's inverse
		// rotation. The star is then raised by half the building's height minus 20, and towers go
		// 80 higher. For height 100, a normal building's star rises 30 and a tower's rises 110. z
		// is fixed at 15.
		star.transform.localPosition = GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(building.transform.localPosition * 2);
		star.transform.localPosition = (building.name.Contains("Tower")) ? 
		new Vector3(star.transform.localPosition.x, star.transform.localPosition.y + 80 + (building.height / 2) - 20, 15)
		: new Vector3(star.transform.localPosition.x, star.transform.localPosition.y + (building.height / 2) - 20, 15);
		// Worker buildings pass upgradedLevel + 1. At the same upgradedLevel, a worker's star
		// shows one level higher than any other building's.
		if (building.name.Contains("Worker"))
		{
			star.UpgradeStar(building.GetComponent<BuildingDummy>().upgradedLevel + 1, building.GetComponent<BlockBehaviour>().maxUpgrade);
		}
		else
		{
			star.UpgradeStar(building.GetComponent<BuildingDummy>().upgradedLevel, building.GetComponent<BlockBehaviour>().maxUpgrade);
		}
		// Stored so the hidden-building step in PlayPressed can move the star with its building.
		building.GetComponent<BuildingDummy>().refStar = star;
	}

	public void PausePressed()
	{
		// Any positive time scale goes to 0, and 0 goes back to 1.
		Time.timeScale = (Time.timeScale > 0) ? 0 : 1;
	}
	
	public void StopPressed()
	{
		AudioMaxi.StopBGM();
		AudioMaxi.StopAmbience();

		GameObject snowParticles = GameObject.FindGameObjectWithTag("SnowParticles");
		// Snow is switched off whatever the level.
		snowParticles.GetComponent<ParticleEmitter>().emit = false;

		// The slow-motion count is only stopped here. It restarts on the next PlayPressed.
		if (SaveStructure.achievement["33_SlowMo"] == 0)
		{
			TimerBehave.Instance.StopCountSlowMoAchievement();
		}
		UserInterface.Instance.HideClickToStart();
		
		GameObject.Find("FoodValue").GetComponent<UITextField>().controlIsEnabled = true;
		GameObject.Find("WoodValue").GetComponent<UITextField>().controlIsEnabled = true;
		GameObject.Find("GoldValue").GetComponent<UITextField>().controlIsEnabled = true;
		GameObject.Find("StoneValue").GetComponent<UITextField>().controlIsEnabled = true;
		GameObject.Find("ManaValue").GetComponent<UITextField>().controlIsEnabled = true;

		playMode.Hide(false);
		SetToEditorMode();
		
		// ClearStage comes before LoadData so the editor stage is rebuilt from scratch.
		ClearStage();
		LoadData();
		// Resets a time scale left at 0 by PausePressed, so the editor is not left frozen.
		Time.timeScale = 1;
		AIChecker.Instance.StopCheckAvailableItem();
		// Destroys every upgrade star made during play; a new play makes fresh ones.
		foreach (UpgradeStarNotice star in starNoticeHolder.GetComponentsInChildren<UpgradeStarNotice>())
		{
			Destroy(star.gameObject);
		}
		
		// Every power-up and night flag, plus the sequence counters, returns to its starting
		// value, so the next play begins clean.
		isBuildUpMode = false;
		isSpeedUpMode = false;
		isDoubleProductionMode = false;
		isTimeControllerToNightMode = false;
		isNightMode = false;
		isAlreadyNightMode = false;
		timeControllerSequence = 0;
		isFreezeMode = false;
		isDuplicateMode = false;
		isHourGlassMode = false;
		isGoldFullMode = false;
		isMagnetMode = false;
		isTeleportMode = false;
		UserInterface.Instance.HideObjective();
		UserInterface.Instance.ResetObjectiveText();
		wizardSequence = 0;
		sequence = 0;
		
		// Unused assets are released and garbage is collected after the stage is cleared, when its
		// objects are no longer referenced.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		// A result of -1 from CheckItem means the level is not in listAvailableFairy, so no blend
		// is started.
		if (Module.CheckItem(GlobalDefines.Instance.NowLevel.ToString(CultureInfo.InvariantCulture), listAvailableFairy) != -1)
		{
			StartCoroutine(WaitAWhileToBlendFairyBG());
		}
		// The morning backgrounds are shown and the night ones hidden, whatever state play ended
		// in.
		bg[0].gameObject.SetActive(true);
		bg[1].gameObject.SetActive(true);
		UserInterface.Instance.bgPatchedMorning[0].gameObject.SetActive(true);
		
		bgNight[0].gameObject.SetActive(false);
		bgNight[1].gameObject.SetActive(false);
		UserInterface.Instance.bgPatchedNight[0].gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A resource panel above y = 0 is taken as away: it is brought in and the building panel is
	/// dismissed, so the two are not open together. Otherwise it is dismissed.
	/// </summary>
	public void CallOrDismissPanelResource()
	{
		if (resourcePanel.transform.localPosition.y > 0)
		{
			resourcePanel.BringIn();
			buildingPanel.Dismiss();
		}
		else
		{
			resourcePanel.Dismiss();
		}
	}
	
	/// <summary>
	/// Same toggle for the building panel, which dismisses the resource panel when opened.
	/// </summary>
	public void CallOrDismissPanelBuilding()
	{
		if (buildingPanel.transform.localPosition.y > 0)
		{
			buildingPanel.BringIn();
			resourcePanel.Dismiss();
		}
		else
		{
			buildingPanel.Dismiss();
		}
	}

}
