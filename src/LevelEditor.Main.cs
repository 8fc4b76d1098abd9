using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The level scene's stage, in the editor and in play. Resources, buildings and characters hang
/// under their parents; a click on any of them goes to SetDragitem, which moves and picks them in
/// the editor and gives work while playing.
/// </summary>
public partial class LevelEditor : MonoBehaviour
{
	protected static LevelEditor instance;
	public static LevelEditor Instance
	{
		get { return instance; }
	}
	
	// Index 0 is the ground, index 1 the layer over it that a freed fairy fades out.
	public GameObject[] bg;
	public GameObject[] bgNight;
	
	public UIPanel leftPanel;
	public UIPanel resourcePanel;
	public UIPanel buildingPanel;
	public UIPanel blockPanel;
	public UIPanel workerStatusPanel;
	public UIPanel maxUpgradePanel;
	public UIPanel editObjectivePanel;
	public UIButton playMode;
	
	public GameObject isometricParent;
	public GameObject resourcesParent;
	public GameObject buildingParent;
	public GameObject pathBlockedParent;
	public GameObject starNoticeHolder;
	public Camera mainCam;
	
	public Transform spawnPathPoint;
	public Transform spawnWrongMark;
	public Transform spawnEffectBomb;
	public Transform[] spawnDirectItem;
	public ParticleEmitter repairPar;
	
	// Levels whose fairy, once freed, fades the second background layer out.
	public string listAvailableFairy = "5,10,12,24";
	
	[HideInInspector]
	public List<CharacterBehavior> worker = new List<CharacterBehavior>();
	[HideInInspector]
	public List<CharacterBehavior> wizard = new List<CharacterBehavior>();
	[HideInInspector]
	public List<CharacterBehavior> goblin = new List<CharacterBehavior>();
	[HideInInspector]
	public List<CharacterBehavior> witch = new List<CharacterBehavior>();
	[HideInInspector]
	public List<UIButton> queueItem = new List<UIButton>();
	[HideInInspector]
	public List<UIButton> listOfPathPoint = new List<UIButton>();
	
	protected List<CharacterBehavior> idleWorkers = new List<CharacterBehavior>();
	protected List<CharacterBehavior> idleWizards = new List<CharacterBehavior>();
	protected List<CharacterBehavior> workerSpawn = new List<CharacterBehavior>();
	protected List<DistanceChar> workerDistance = new List<DistanceChar>();
	protected UIButton[] destroyQueueObject;
	protected UIButton spawnObject;
	protected BlockBehaviour blockSettingObject;
	protected CharacterBehavior workerSettingObject;
	
	[HideInInspector]
	public Vector3 workerHouseCheckPoint, workerHousePos, wizardStandingPos;
	[HideInInspector]
	public bool workerCanBeginIdle;
	[HideInInspector]
	public string trollStatus = string.Empty;
	protected string chosenBGM;
	protected string timeForDayAndNight;
	// Set by SetToPlayMode, cleared by SetToEditorMode; GameStatus stays Editor while the editor plays.
	protected bool isPlayMode;
	
	[HideInInspector]
	public bool isNightMode, isEarthquake, isDestroyBlockStone2;
	[HideInInspector]
	public bool isBuildUpMode, isSpeedUpMode, isDoubleProductionMode, isTimeControllerToNightMode, isFreezeMode,
		isDuplicateMode, isHourGlassMode, isGoldFullMode, isMagnetMode, isTeleportMode;
	protected bool isAlreadyNightMode, isAlreadyFaded;
	
	[HideInInspector]
	public int wizardSequence, teleportSequence;
	protected int sequence, speedUpSequence, buildUpSequence, timeControllerSequence, freezeSequence, duplicateSequence,
		doubleProductionSequence, goldFullSequence, hourGlassSequence, magnetSequence;
	
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Waits a frame so the scene's other singletons (UserInterface, AIChecker, PowerUpBehave) have
	/// registered, then builds the level. Outside the editor play begins at once; in the editor the
	/// play button starts it.
	/// </summary>
	IEnumerator Start()
	{
		playMode.SetValueChangedDelegate(delegate(IUIObject obj) { PlayPressed(true); });
		yield return null;
		LoadData();
		if (GlobalDefines.Instance.GameStatus != GameStatus.Editor)
			PlayPressed(false);
	}
	
	/// <summary>
	/// Builds the level GlobalDefines.NowLevel from its saved layout (EditorStructure.Load): the
	/// start amounts and the day and night list go into their fields, then every saved item is made
	/// from its prefab at its saved world position with its saved values.
	/// </summary>
	public void LoadData()
	{
		EditorStructure.Load();
		GameObject.Find("FoodValue").GetComponent<UITextField>().Text = EditorStructure.resourceDefaultValue.food.ToString(CultureInfo.InvariantCulture);
		GameObject.Find("WoodValue").GetComponent<UITextField>().Text = EditorStructure.resourceDefaultValue.wood.ToString(CultureInfo.InvariantCulture);
		GameObject.Find("GoldValue").GetComponent<UITextField>().Text = EditorStructure.resourceDefaultValue.gold.ToString(CultureInfo.InvariantCulture);
		GameObject.Find("StoneValue").GetComponent<UITextField>().Text = EditorStructure.resourceDefaultValue.stone.ToString(CultureInfo.InvariantCulture);
		GameObject.Find("ManaValue").GetComponent<UITextField>().Text = EditorStructure.resourceDefaultValue.mana.ToString(CultureInfo.InvariantCulture);
		UserInterface.Instance.dayAndNight.Text = EditorStructure.timeForDayAndNight;
		
		foreach (Item item in EditorStructure.editor)
		{
			switch (item.part)
			{
			case Part.Worker:
				SpawnWorker();
				PlaceCharacter(worker, item);
				break;
			case Part.Wizard:
				SpawnWizard();
				PlaceCharacter(wizard, item);
				break;
			case Part.Goblin:
				SpawnGoblin();
				PlaceCharacter(goblin, item);
				break;
			case Part.Witch:
				SpawnWitch();
				PlaceCharacter(witch, item);
				break;
			case Part.Resource:
				if (item.name.Contains("Fairy") || item.name.Contains("Troll") || item.name.Contains("Seller"))
				{
					// Like SpawnResource, the costs sit on the first child button named for the kind.
					CharacterBehavior character = (CharacterBehavior)Instantiate(Resources.Load("LevelEditor/Resources/" + item.name, typeof(CharacterBehavior)));
					PlaceItem(character.transform, resourcesParent, item);
					UIButton btn = character.GetComponentsInChildren<UIButton>().First(each => each.name.Contains("FairyButton") || each.name.Contains("TrollButton") || each.name.Contains("SellerButton"));
					btn.SetValueChangedDelegate(SetDragitem);
					SetSavedValues(btn.GetComponent<BlockBehaviour>(), item);
				}
				else
				{
					UIButton resource = (UIButton)Instantiate(Resources.Load("LevelEditor/Resources/" + item.name, typeof(UIButton)));
					resource.SetValueChangedDelegate(SetDragitem);
					PlaceItem(resource.transform, resourcesParent, item);
					// Teleports keep only their place (SaveEditor).
					if (!item.name.Contains("Teleport"))
					{
						SetSavedValues(resource.GetComponent<BlockBehaviour>(), item);
						resource.GetComponent<BlockBehaviour>().gives2 = item.give2;
						SetObjectiveTag(resource.GetComponent<BlockBehaviour>(), item.setObjective);
					}
				}
				break;
			default:
				// SaveEditor leaves buildings at the default part.
				UIButton building = (UIButton)Instantiate(Resources.Load("LevelEditor/Building/" + item.name, typeof(UIButton)));
				building.SetValueChangedDelegate(SetDragitem);
				PlaceItem(building.transform, buildingParent, item);
				SetSavedValues(building.GetComponent<BlockBehaviour>(), item);
				building.GetComponent<BlockBehaviour>().poison = item.poison;
				building.GetComponent<BlockBehaviour>().maxUpgrade = item.maxUpgrade;
				building.GetComponent<BlockBehaviour>().startLevel = item.startLevel;
				SetObjectiveTag(building.GetComponent<BlockBehaviour>(), item.setObjective);
				break;
			}
		}
	}
	
	/// <summary>
	/// The Spawn* methods start a character in the pointer's hand; a loaded one is put down at once
	/// where it was saved, in its saved state.
	/// </summary>
	void PlaceCharacter(List<CharacterBehavior> list, Item item)
	{
		CharacterBehavior character = list[list.Count - 1];
		character.GetComponentInChildren<DraggingMover>().isDragging = false;
		character.transform.position = new Vector3(item.x, item.y, item.z);
		character.charStatus = item.stat;
	}
	
	/// <summary>
	/// Only the x scale is saved (a mirrored item has it negative).
	/// </summary>
	void PlaceItem(Transform item, GameObject parent, Item data)
	{
		item.name = data.name;
		item.parent = parent.transform;
		item.position = new Vector3(data.x, data.y, data.z);
		item.localScale = new Vector3(data.scaleX, item.localScale.y, item.localScale.z);
	}
	
	void SetSavedValues(BlockBehaviour block, Item item)
	{
		block.foodNeeded = item.needFood;
		block.woodNeeded = item.needWood;
		block.goldNeeded = item.needGold;
		block.stoneNeeded = item.needStone;
		block.manaNeeded = item.needMana;
		block.gives = item.give;
		block.hidden = item.hidden;
	}
	
	/// <summary>
	/// As in UpgradeResourceForm: the children named Objective get the tag "Objective" + number, so
	/// UserInterface counts them.
	/// </summary>
	void SetObjectiveTag(BlockBehaviour block, int objective)
	{
		block.setObjective = objective;
		if (objective <= 0)
			return;
		foreach (Transform child in block.GetComponentsInChildren<Transform>())
		{
			if (child.name.Contains("Objective"))
				child.tag = "Objective" + objective;
		}
	}
	
	/// <summary>
	/// Takes away everything LoadData and play put on the stage, so LoadData can build the saved
	/// layout again: resources and buildings (pooled spawn items go back to the pool), the
	/// characters and their lists, the queue, and what the level's troll and castle changed.
	/// </summary>
	public void ClearStage()
	{
		foreach (Transform item in resourcesParent.GetComponentsInChildren<Transform>().Concat(buildingParent.GetComponentsInChildren<Transform>()))
		{
			if (item.parent != resourcesParent.transform && item.parent != buildingParent.transform)
				continue;
			if (item.GetComponentInChildren<SpawnItemBehavior>() != null)
				PoolManager.Pools["PoolObject"].Despawn(item);
			else
				Destroy(item.gameObject);
		}
		
		foreach (CharacterBehavior character in worker.Concat(wizard).Concat(goblin).Concat(witch))
		{
			if (character != null)
				Destroy(character.gameObject);
		}
		worker.Clear();
		wizard.Clear();
		goblin.Clear();
		witch.Clear();
		workerSpawn.Clear();
		queueItem.Clear();
		
		trollStatus = string.Empty;
		isEarthquake = false;
		isDestroyBlockStone2 = false;
	}
	
	/// <summary>
	/// Leaves editing: the editor's panels go away, a click on the stage now gives work, and the
	/// hint that blinks reachable items starts (StopPressed ends it).
	/// </summary>
	public void SetToPlayMode()
	{
		isPlayMode = true;
		leftPanel.Dismiss();
		resourcePanel.Dismiss();
		buildingPanel.Dismiss();
		AIChecker.Instance.CheckAvailableItem();
	}
	
	/// <summary>
	/// Back to editing: a click moves and picks things again, and the interface returns to its idle
	/// state from before the first run (UserInterface sequence 100), so nothing on the stage runs.
	/// </summary>
	public void SetToEditorMode()
	{
		isPlayMode = false;
		UserInterface.Instance.sequence = 100;
	}
	
	/// <summary>
	/// The click handler of everything on the stage. While playing, a tapped item goes to AIChecker,
	/// which queues it through PathIsWalkable once it can be reached and is paid for, and a tapped
	/// goblin or witch is hit. In the editor a click drops what is being dragged; else, while an
	/// editing mode has the point mover on, it picks the object for that mode's panel; else it picks
	/// the object up.
	/// </summary>
	public void SetDragitem(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		if (isPlayMode)
		{
			// A resource growing back (50, 100) takes no tap until it is ready again.
			ResourceDummy resource = btn.GetComponent<ResourceDummy>();
			if (resource != null && resource.processResourceSequence > 0 && resource.processResourceSequence < 200)
				return;
			if (btn.GetComponent<BlockBehaviour>() != null)
				AIChecker.Instance.StartCheckPath(btn);
			else if (btn.transform.parent.GetComponent<EnemySpawnBehave>() != null)
				btn.transform.parent.GetComponent<CharacterBehavior>().UserClickCharacter();
			return;
		}
		
		// Characters carry the mover on their root, above the clicked button.
		DraggingMover mover = btn.GetComponent<DraggingMover>();
		if (mover == null)
			mover = btn.transform.parent.GetComponent<DraggingMover>();
		
		if (mover.isDragging)
		{
			mover.isDragging = false;
		}
		else if (!GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<AddPointMover>().isActive)
		{
			mover.isDragging = true;
		}
		else if (GlobalDefines.Instance.EditorMode == EditorMode.Worker)
		{
			workerSettingObject = btn.transform.parent.GetComponent<CharacterBehavior>();
			BringInSetWorkerStat();
		}
		else
		{
			blockSettingObject = btn.GetComponent<BlockBehaviour>();
			if (GlobalDefines.Instance.EditorMode == EditorMode.Block)
				BringInBlockNeed();
			else if (GlobalDefines.Instance.EditorMode == EditorMode.Upgrade)
				BringInSetMaxUpgrade();
			else
				BringInEditObjective();
		}
	}
	
	/// <summary>
	/// Items a building spawns come from the pool and may still look queued from an earlier use:
	/// they get the stage's click handler and a normal button again.
	/// </summary>
	public void SetClickForSpawnItem(UIButton item)
	{
		item.SetValueChangedDelegate(SetDragitem);
		item.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
	
	/// <summary>
	/// AIChecker's answer for a tapped item that can be reached and is paid for: it joins the work
	/// queue that LateUpdate hands to idle workers, or to wizards for Poison and Frozen.
	/// </summary>
	public void PathIsWalkable(UIButton item)
	{
		queueItem.Add(item);
	}
	
	/// <summary>
	/// Hint for a tap that cannot be paid: every resource and building whose name holds one of the
	/// missing names (Food, Wood, Gold, Stone, Mana, Worker, Wizard) blinks.
	/// </summary>
	public void BlinkTarget(List<string> resourceNeeded)
	{
		foreach (string need in resourceNeeded)
		{
			foreach (ResourceDummy resource in resourcesParent.GetComponentsInChildren<ResourceDummy>().Where(each => each.name.Contains(need)))
				resource.BlinkThisObjectNow();
			foreach (BuildingDummy building in buildingParent.GetComponentsInChildren<BuildingDummy>().Where(each => each.name.Contains(need)))
				building.BlinkThisObjectNow();
		}
	}
	
	/// <summary>
	/// Recounts the workers and wizards that can be given work; trapped ones do not count.
	/// </summary>
	public void CheckTotalWorkerAndWizard()
	{
		GlobalDefines.Instance.HaveWorker = worker.Count(each => each.charStatus != CharStatus.Trapped);
		GlobalDefines.Instance.HaveWizard = wizard.Count(each => each.charStatus != CharStatus.Trapped);
	}
	
	/// <summary>
	/// Mana flowers open only at night: by day each flower's closed bud (the child named
	/// ManaFlowerCloseBase, whose label says so) shows and takes the click; at night it is gone and
	/// the open flower below takes it.
	/// </summary>
	public void SetItemAvailableAtNightOnly(bool isNight)
	{
		foreach (UIButton bud in resourcesParent.GetComponentsInChildren<UIButton>().Where(each => each.name.Contains("ManaFlowerCloseBase")))
		{
			bud.Hide(isNight);
			bud.GetComponent<BoxCollider>().enabled = !isNight;
		}
	}
	
	/// <summary>
	/// Shows a poisoned building's poison: the child sprite named Poison fades in. A wizard's cure
	/// (CharacterBehavior.DisablePoison) fades it out again.
	/// </summary>
	public void SetPoison(UIButton building)
	{
		foreach (PackedSprite sprite in building.GetComponentsInChildren<PackedSprite>().Where(each => each.name.Contains("Poison")))
		{
			sprite.Hide(false);
			FadeSpriteAlpha.Do(sprite, EZAnimation.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), EZAnimation.linear, 1f, 0f, null, null);
			break;
		}
	}
	
	/// <summary>
	/// Debug key M: shows or hides the boxes that block the walk grid (each resource's
	/// DynamicGridObstacle), so the walkable ground can be seen.
	/// </summary>
	public void ToggleMasking()
	{
		foreach (DynamicGridObstacle obstacle in resourcesParent.GetComponentsInChildren<DynamicGridObstacle>())
		{
			if (obstacle.renderer != null)
				obstacle.renderer.enabled = !obstacle.renderer.enabled;
		}
	}
	
	/// <summary>
	/// The fed troll's stamp on level 7 (CharacterBehavior.BeginToEarthQuake): the screen shakes and
	/// the wood and stone buried under the ground (hidden resources, parked 1000 up by PlayPressed)
	/// come back, seen and clickable. When the shaking stops the paths are rebuilt around them and
	/// the goblins, held since the troll was fed, move again.
	/// </summary>
	public void TriggerEarthQuake()
	{
		foreach (BlockBehaviour block in resourcesParent.GetComponentsInChildren<BlockBehaviour>().Where(each => each.hidden))
		{
			block.hidden = false;
			foreach (UIButton btn in block.GetComponentsInChildren<UIButton>())
				btn.GetComponent<MeshRenderer>().enabled = true;
			block.GetComponent<BoxCollider>().enabled = true;
			block.transform.position = new Vector3(block.transform.position.x, block.transform.position.y - 1000, block.transform.position.z);
		}
		Crash.Do(mainCam.gameObject, new Vector3(4f, 4f, 0f), 2f, 0f, null, EndEarthQuake);
	}
	
	void EndEarthQuake(EZAnimation anim)
	{
		SettingStructure.RefreshAllPath();
		isEarthquake = false;
	}
	
	/// <summary>
	/// On fairy levels play may have faded the second background layer out (FadeBGAdded, 2 s). Once
	/// such a fade has run out, the layer is blended back in and the flag cleared, so the editor and
	/// the next run start from the covered ground.
	/// </summary>
	IEnumerator WaitAWhileToBlendFairyBG()
	{
		yield return new WaitForSeconds(2f);
		isAlreadyFaded = false;
		FadeSpriteEx2d.Do(bg[1].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 1f), Ex2dAnimation.linear, 1f, 0f, null, null);
	}
	
	/// <summary>
	/// Skip ends this level's tutorial (GlobalDefines.SkipTutorial; picking a level on the world map
	/// clears it). OK goes on to the level's next step while the text table has a text for it
	/// (Tuto_level_step); that step shows centred, without an arrow.
	/// </summary>
	public void CallNextTutorial(GameObject clicked)
	{
		if (clicked == Tutorial.Instance.skipTuto.gameObject)
		{
			GlobalDefines.Instance.SkipTutorial = true;
			return;
		}
		int next = UserInterface.Instance.idxTuto + 1;
		string key = "Tuto_" + GlobalDefines.Instance.NowLevel + "_" + next;
		string text = TextManager.GetText(key, false);
		if (text.Length > 0 && text != key.ToUpper())
			UserInterface.Instance.ShowTutorial(next, Vector3.zero, new Vector3(0f, -1000f, 0f), Vector3.zero, new Vector3(1424f, 768f, 0f));
	}
}
