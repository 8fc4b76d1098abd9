/*
 * Runs the in-level HUD of a Unity scene: resource counters, objective task bar, tutorial
 * overlays, the click-to-start prompt, the win sequence, achievement popups, pause and the fade
 * out to the loading scene. The five resource amounts live only as text in SpriteText labels, so
 * every change parses the label, adds or subtracts, and writes it back. Each change made through
 * UpdateResourcesNow ends in CheckObjectiveIsDone, which may start the WaitAWhileToWin coroutine.
 * Three integer state machines (sequence, checkPauseSequence, achievementSequence) are moved on by
 * LateUpdate and by short coroutines that switch them after a delay. Prefabs are spawned from the
 * "PoolObject" pool of PoolManager and parented under this object.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using enums;
using PathologicalGames;

public class UserInterface : MonoBehaviour {
	/// <summary>
	/// Comma-separated level numbers matched by Module.CheckItem. For these levels the win sequence
	/// first plays LevelEditor.WinGotoObject and waits 2 s, and the Ctrl+Shift+F1 cheat does not
	/// start a win.
	/// </summary>
	[HideInInspector] 
	public const string ListLevelWinWithAnim = "17,20";
	
	/// <summary>
	/// Prefabs spawned through the "PoolObject" pool; each spawned copy is renamed and parented
	/// under this HUD.
	/// </summary>
	public Transform[] spawnInformationHolder;
	public Transform[] spawnNotEnoughHolder;
	public Transform spawnNoticeObjectMinus;
	public Transform spawnNoticeObjectPlus;
	public Transform spawnEffectMagnet;
	public Transform spawnEffectMultiplier;
	public Transform spawnEffectWitchAttack;
	public Transform spawnEffectWizardCure;
	public Transform spawnStatistic;
	public Transform spawnTutoGame;
	public Transform spawnTutoHolder;
	public Transform spawnPause;
	/// <summary>
	/// Matched by prefab name against the achievement key passed to SetAndCallAchievement, so each
	/// name must equal its key.
	/// </summary>
	public Transform[] spawnAchievements;
	public Transform spawnMenuTips;
	
	public UIButton menuPauseBtn;
	public UIButton menuTipsBtn;
	
	/// <summary>
	/// HUD phase read by LateUpdate: 100 is idle after Start, 300 a short transition, 200 waiting
	/// for the start click, and 0 in play with the cheat keys live.
	/// </summary>
	public int sequence = 0;
	
	public PackedSprite taskBarPanel;
	
	/// <summary>
	/// These labels are the only store of the resource amounts. Their text is read with int.Parse
	/// and written with the invariant culture, so it must stay a plain integer.
	/// </summary>
	public SpriteText foodValue;
	public SpriteText woodValue;
	public SpriteText goldValue;
	public SpriteText stoneValue;
	public SpriteText manaValue;
	
	public UITextField dayAndNight;
	
	/// <summary>
	/// Amount added per collection when AddResource is called without a value (the -999 path in
	/// UpdateResourcesNow).
	/// </summary>
	protected int foodToInc = 1;
	protected int woodToInc = 1;
	protected int goldToInc = 1;
	protected int stoneToInc = 1;
	protected int manaToInc = 1;
	// What CallUseResource has still to take, while it takes a placement's costs one by one; the
	// next placement's check counts it as spent.
	protected int woodToUse, goldToUse, stoneToUse, manaToUse;
	
	/// <summary>
	/// Objective buttons, indexed 0 to 3 by CheckObjectiveIsDone. The last character of each name
	/// is the digit N of the "ObjectiveN" tag and placeholder text. controlIsEnabled true means the
	/// objective is still open.
	/// </summary>
	public UIButton[] taskSlot;
	
	/// <summary>
	/// Fades started by BlinkThisObjectNow that keep running until ReleaseBlink stops them and
	/// empties the list.
	/// </summary>
	protected List<FadeSpriteAlpha> objBlinks = new List<FadeSpriteAlpha>();
	protected UIButton clickToStartRef;
	protected AnimateScale clickToStartScale;
	
	/// <summary>
	/// Per slot, what the objective counts. "no" means the slot is met once no object tagged
	/// ObjectiveN remains; otherwise it holds a resource name or "worker", compared against
	/// valueToComplete.
	/// </summary>
	protected string[] objCollect = new string[4];
	protected int[] valueToComplete = new int[4];
	/// <summary>
	/// Scale from camera-local offsets to HUD-local positions, used when placing notice popups.
	/// </summary>
	protected int multiplier = 2;
	
	/// <summary>
	/// At 0, LateUpdate opens the pause menu on Escape. It is set to 100 whenever pause, tips or a
	/// fade to the main menu opens, and Escape is then ignored.
	/// </summary>
	public int checkPauseSequence = 0;
	public UIButton blockInputGameObject;
	
	public GameObject[] bgPatchedMorning;
	public GameObject[] bgPatchedNight;
	
	[HideInInspector]
	public bool isWin = false;
	
	/// <summary>
	/// Achievement popups waiting to be shown; LateUpdate shows only the head entry and removes it
	/// when done.
	/// </summary>
	protected List<GameObject> showAchievementQueue = new List<GameObject>();
	protected int achievementSequence = 0;
	
	[HideInInspector]
	public bool isGoblinStolenYourGoldMiner = false;
	
	[HideInInspector]
	public int idxTuto = 0;
	
	/// <summary>
	/// Set in Start rather than Awake, so Instance is null for anything that asks before this
	/// component's Start has run.
	/// </summary>
	protected static UserInterface instance = null;
    public static UserInterface Instance
	{
	    get
	    { 
	    	return instance;
	    } 
	}
	
	/// <summary>
	/// Wires the pause and tips buttons. In a Leveling context it also turns each task slot into a
	/// press-to-highlight control and loads the click-to-start prompt, with its text hidden until
	/// ShowClickToStart.
	/// </summary>
	public void Start()
	{
		if (menuPauseBtn != null)
			menuPauseBtn.SetValueChangedDelegate(CallPause);
		
		if (menuTipsBtn != null)
			menuTipsBtn.SetValueChangedDelegate(CallMenuTips);
		
		idxTuto = 0;
		instance = this;
		if (GlobalDefines.Instance.LevelToLoad == "Leveling" || Application.loadedLevelName == "Leveling")
		{
			foreach (UIButton tSlot in taskSlot)
			{
				tSlot.SetInputDelegate(BlinkForObjective);
				tSlot.SetValueChangedDelegate(ReleaseBlink);
				// Empty Data marks a slot as not blinking; BlinkForObjective sets "over" and
				// ReleaseBlink clears it.
				tSlot.Data = string.Empty;
			}
			
			clickToStartRef = Instantiate(Resources.Load("LevelEditor/ClickToStart", typeof(UIButton))) as UIButton;
	    	if (clickToStartRef != null) {
				clickToStartRef.name = "ClickToStart";
				clickToStartRef.transform.parent = transform;
				// Vector3.back * -4 is (0, 0, 4).
				clickToStartRef.transform.localPosition = Vector3.back * -4;
				// The same button at index 1 is faded in by ShowClickToStart and hidden again by
				// HideStartText.
				clickToStartRef.GetComponentsInChildren<UIButton>()[1].Hide(true);
			}
			
			// The dialog is made only when the Leveling content is loaded from another scene and
			// the game is not in editor mode.
			if (Application.loadedLevelName != "Leveling" && GlobalDefines.Instance.GameStatus != GameStatus.Editor)
			{
				Dialog tmpDialog = Instantiate(Resources.Load("System/Dialog", typeof(Dialog))) as Dialog;
		    	if (tmpDialog != null) {
					tmpDialog.name = "Dialog";
					tmpDialog.transform.parent = transform;
					tmpDialog.transform.localPosition = Vector3.zero;
				}
			}
		}
		
		// Idle until ShowClickToStart moves it on.
		sequence = 100;
	}
	
	/// <summary>
	/// Spawns a tutorial overlay with the given holder offset, arrow position and click-catching
	/// collider. Both SkipTutorial here and SaveStructure.skipTutorial in HideClickToStart must be
	/// off for level tutorials to appear.
	/// </summary>
	public void ShowTutorial(int idxTutorial, Vector3 tutoHolderPos, Vector3 tutoArrowPos, Vector3 centerCollider, Vector3 sizeCollider)
	{
		if (GlobalDefines.Instance.SkipTutorial)
			return;
		
		// A zero collider center freezes the hourglass timer. Levels 2, 3 and 5 pass Vector3.zero
		// and stop it, while level 6 passes (400, -300, 0) and leaves it running.
		if (centerCollider == Vector3.zero)
		{
			TimeHourGlassKeeper.timescale = 0f;
		}
		
		// Level 4's first tutorial also freezes the freeze timer, and below it resizes the second
		// and third colliders under bgTuto.
		if (GlobalDefines.Instance.NowLevel == 4 && idxTutorial == 1)
		{
			TimeFreezeKeeper.timescale = 0f;
		}

		idxTuto = idxTutorial;
		
		Transform tutoHolder = PoolManager.Pools["PoolObject"].Spawn(spawnTutoHolder);
    	if (tutoHolder != null)
		{
			tutoHolder.name = "TutoHolder";
			tutoHolder.transform.parent = transform;
            // The holder sits 5 units back; level 2's offset, for example, gives (-324, -25, 5).
            tutoHolder.transform.localPosition = new Vector3(0f, 0f, 5f) + tutoHolderPos;
			tutoHolder.GetComponent<Tutorial>().arrowTuto.transform.localPosition = tutoArrowPos;
			tutoHolder.GetComponent<Tutorial>().bgTuto.GetComponent<BoxCollider>().center = centerCollider;
			tutoHolder.GetComponent<Tutorial>().bgTuto.GetComponent<BoxCollider>().size = sizeCollider;
			
			if (GlobalDefines.Instance.NowLevel == 4 && idxTutorial == 1)
			{
				tutoHolder.GetComponent<Tutorial>().bgTuto.GetComponentsInChildren<BoxCollider>()[1].center = new Vector3(0f, 234f, 0f);
				tutoHolder.GetComponent<Tutorial>().bgTuto.GetComponentsInChildren<BoxCollider>()[1].size = new Vector3(1424f, 368f, 0f);
				tutoHolder.GetComponent<Tutorial>().bgTuto.GetComponentsInChildren<BoxCollider>()[2].center = new Vector3(230f, 0f, 0f);
				tutoHolder.GetComponent<Tutorial>().bgTuto.GetComponentsInChildren<BoxCollider>()[2].size = new Vector3(1024f, 136f, 0f);
			}
		}
	}
	
	/// <summary>
	/// Input delegate for a task slot. The first tap while Data is empty sets it to "over" and
	/// blinks every button whose child carries the slot's tag, so slot "Task3" blinks "Objective3"
	/// objects. Any pointer move clears the flag and stops all blinking.
	/// </summary>
	protected void BlinkForObjective(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (((string)((IEZDragDrop)ptr.targetObj).Data) == string.Empty)
			{
				((IEZDragDrop)ptr.targetObj).Data = "over";
				foreach (GameObject tmpObjective in GameObject.FindGameObjectsWithTag(("Objective" + ptr.targetObj.name.Substring(ptr.targetObj.name.Length - 1))))
				{
					if (tmpObjective)
					{
						// The tagged object is a child; the blink goes to the UIButton on its
						// parent.
						BlinkThisObjectNow(tmpObjective.transform.parent.GetComponent<UIButton>());
					}
				}
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
		{
			((IEZDragDrop)ptr.targetObj).Data = string.Empty;
			ReleaseBlink();
		}
	}
	
	/// <summary>
	/// Same highlight for a value-change callback, but earlier blinks are released first and a 3 s
	/// timer stops the new ones.
	/// </summary>
	protected void BlinkForObjective(IUIObject obj)
	{
		if (((string)((IEZDragDrop)obj).Data) == string.Empty)
		{
			ReleaseBlink();
			((IEZDragDrop)obj).Data = "over";
			foreach (GameObject tmpObjective in GameObject.FindGameObjectsWithTag(("Objective" + obj.name.Substring(obj.name.Length - 1))))
			{
				if (tmpObjective)
				{
					BlinkThisObjectNow(tmpObjective.transform.parent.GetComponent<UIButton>());
				}
			}
			
			// Stopping by name restarts the 3 s count when the slot is pressed again before it
			// ends. The string form of StartCoroutine is needed for this StopCoroutine to find it.
			StopCoroutine("WaitToStopBlink");
			StartCoroutine("WaitToStopBlink", obj);
		}
	}
	
	protected IEnumerator WaitToStopBlink(IUIObject obj)
	{
		yield return new WaitForSeconds (3f);

		((IEZDragDrop)obj).Data = string.Empty;
		ReleaseBlink();
	}
	
	/// <summary>
	/// Adds a looping alpha fade from transparent to opaque on the button; pingPong makes it swing
	/// back and forth.
	/// </summary>
	public void BlinkThisObjectNow(UIButton btn)
	{
		objBlinks.Add(FadeSpriteAlpha.Do(btn, EZAnimation.ANIM_MODE.FromTo, 
			new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), EZAnimation.expInOut, -0.5f, 0f, null, null));
		objBlinks[objBlinks.Count - 1].pingPong = true;
	}
	
	private void ReleaseBlink(IUIObject obj)
	{
		ReleaseBlink();
	}
	
	/// <summary>
	/// Clears every slot's flag, stops each blink and fades its button to transparent over 0.5 s.
	/// The list is cleared afterwards, so no fade is stopped twice.
	/// </summary>
	private void ReleaseBlink()
	{
		foreach (UIButton tSlot in taskSlot)
		{
			tSlot.Data = string.Empty;
		}
		
		foreach (FadeSpriteAlpha fade in objBlinks)
		{
			fade.Stop();
			if (fade.GetSubject() as UIButton)
			{
				FadeSpriteAlpha.Do(((UIButton)fade.GetSubject()), EZAnimation.ANIM_MODE.To, 
					new Color(1f, 1f, 1f, 0f), EZAnimation.expInOut, 0.5f, 0f, null, null);
			}
		}
		
		objBlinks.Clear();
	}
	
	/// <summary>
	/// Needs clickToStartRef from Start. Fades the start text in, pulses its scale toward 0.9 and
	/// enables the task slot colliders. sequence stays 300 for 0.5 s, so a press in that time is
	/// not taken as the start click; then 200 hands the click to LateUpdate.
	/// </summary>
	public void ShowClickToStart()
	{	
		clickToStartRef.GetComponentsInChildren<UIButton>()[1].Hide(false);
		FadeSpriteAlpha.Do(clickToStartRef.GetComponentsInChildren<UIButton>()[1], EZAnimation.ANIM_MODE.FromTo, 
			new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), EZAnimation.linear, 1f, 0f, null, null);
		clickToStartScale = AnimateScale.Do(clickToStartRef.GetComponentsInChildren<UIButton>()[1].gameObject, EZAnimation.ANIM_MODE.To,
			new Vector3(0.9f, 0.9f, 0.9f), EZAnimation.linear, -0.5f, 0f, null, null);
		clickToStartScale.pingPong = true;
		clickToStartScale.restartOnRepeat = true;
		
		foreach (UIButton tSlot in taskSlot)
		{
			tSlot.GetComponent<BoxCollider>().enabled = true;
		}
		sequence = 300;
		StartCoroutine(WaitAWhileToSwitchSequence());
	}
	
	protected IEnumerator WaitAWhileToSwitchSequence()
	{
		yield return new WaitForSeconds (0.5f);

		sequence = 200;
	}
	
	/// <summary>
	/// End callback of the fade-out in HideClickToStart: stops the pulse and hides the text.
	/// </summary>
	private void HideStartText(EZAnimation anim)
	{
		clickToStartScale.Stop();
		clickToStartRef.GetComponentsInChildren<UIButton>()[1].Hide(true);
	}
	
	/// <summary>
	/// Puts the five labels at z -1, stops the prompt's collider from catching clicks and fades the
	/// text out. Unless tutorials are skipped or the game is in editor mode, it then opens the
	/// tutorial for levels 1, 2, 3, 5 or 6.
	/// </summary>
	public void HideClickToStart()
	{
		foodValue.transform.localPosition = new Vector3(0f, 0f, -1f);
		woodValue.transform.localPosition = new Vector3(0f, 0f, -1f);
		goldValue.transform.localPosition = new Vector3(0f, 0f, -1f);
		stoneValue.transform.localPosition = new Vector3(0f, 0f, -1f);
		manaValue.transform.localPosition = new Vector3(0f, 0f, -1f);
		
		clickToStartRef.GetComponent<BoxCollider>().enabled = false;
		FadeSpriteAlpha.Do(clickToStartRef.GetComponentsInChildren<UIButton>()[1], EZAnimation.ANIM_MODE.To,
			new Color(1f, 1f, 1f, 0f), EZAnimation.linear, 0.5f, 0f, null, HideStartText);
		
		if (!SaveStructure.skipTutorial && GlobalDefines.Instance.GameStatus != GameStatus.Editor)
		{
			if (GlobalDefines.Instance.NowLevel == 1)
			{
				Transform newTutoObj = PoolManager.Pools["PoolObject"].Spawn(spawnTutoGame);
		    	if (newTutoObj != null) {
					newTutoObj.name = "TutoGame";
					newTutoObj.transform.parent = transform;
					newTutoObj.transform.localPosition = new Vector3(0f, 0f, 2f);
				}
			}
			else if (GlobalDefines.Instance.NowLevel == 2)
			{
				ShowTutorial(1, new Vector3(-324f, -25f, 0f), new Vector3(-52f, 202f, 0f), Vector3.zero, new Vector3(1424f, 768f, 0f));
			}
			else if (GlobalDefines.Instance.NowLevel == 3)
			{
				ShowTutorial(1, new Vector3(-120f, -71f, 0f), new Vector3(-230f, -166f, 0f), Vector3.zero, new Vector3(1424f, 768f, 0f));
			}
			else if (GlobalDefines.Instance.NowLevel == 5)
			{
				ShowTutorial(1, new Vector3(0f, -35f, 0f), new Vector3(-25f, 200f, 0f), Vector3.zero, new Vector3(1424f, 768f, 0f));
			}
			else if (GlobalDefines.Instance.NowLevel == 6)
			{
				// Level 6 places its holder 200 units right of the tips button's world x.
				ShowTutorial(1, new Vector3(menuTipsBtn.transform.position.x + 200f, 196f, 0), new Vector3(-190f, 150f, -13f), new Vector3(400f, -300f, 0f), new Vector3(1424f, 768f, 0f));
			}
		}
	}
	
	/// <summary>
	/// Restores each slot's placeholder text "ObjectiveN" and its normal look.
	/// </summary>
	public void ResetObjectiveText()
	{
		foreach (UIButton tSlot in taskSlot)
		{
			tSlot.Text = "Objective" + tSlot.name.Substring(tSlot.name.Length - 1);
			tSlot.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
	}
	
	/// <summary>
	/// Stops the pulse before HideClickToStart starts fading the prompt out.
	/// </summary>
	public void GameStart()
	{
		clickToStartScale.Stop();
		HideClickToStart();
	}
	
	/// <summary>
	/// One resource change. calculation is "+" or "-"; value -999 stands for "use the per-resource
	/// increment"; pos is already in HUD space unless isResource is true; noticeObject is the popup
	/// to show.
	/// </summary>
	struct UpdateResources {
		public GameObject noticeObject;
		public string objName;
		public int value;
		public Vector3 pos;
		public bool isResource;
		public string calculation;
	}
	
	/// <summary>
	/// Adds one collection's worth of a resource. pos is turned into HUD space:
	/// InverseTransformDirection uses only the camera's rotation, then x is doubled minus 20 and y
	/// doubled plus 7. For example, (10, 5, 0) under an unrotated camera becomes (0, 17, 20).
	/// </summary>
	public void AddResource( string objName, Vector3 pos ) {
		pos = GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection( pos );
		pos = new Vector3(pos.x * multiplier - 20f, pos.y * multiplier + 7f, 20);
		
		UpdateResources updateResources = new UpdateResources{objName = objName, 
											value = -999, pos = pos, 
											calculation = "+"};
		
		// The worker method sends both the spawn and the label update back to the main thread.
		InstantiateNoticeObjectOnAnotherThreadCoroutine(updateResources);
    }

	public void AddResource( string objName, int value, Vector3 pos ) {
		AddResource( objName, value, pos, false );
	}
    
	/// <summary>
	/// A value of zero does nothing. A sound "ppl_in_1" to "ppl_in_3" plays for everything but
	/// mana, since Random.Range's integer upper bound is excluded. With resources false, pos is
	/// used as given except for y + 7 and z 20.
	/// </summary>
	public void AddResource( string objName, int value, Vector3 pos, bool resources ) {
		if (value != 0)
		{
			if (!objName.Contains("Mana"))
				AudioMaxi.PlaySFX("ppl_in_"+Random.Range(1, 4));
			
			UpdateResources updateResources = new UpdateResources{objName = objName, 
											value = value, pos = pos, isResource = resources,
											calculation = "+"};
			
			updateResources.noticeObject = PoolManager.Pools["PoolObject"].Spawn(spawnNoticeObjectPlus).gameObject;
	
			UpdateResourcesNow(updateResources);
		}
    }
    
    /// <summary>
    /// Takes a resource away and shows a minus popup at pos, converted to HUD space the same way as
    /// in AddResource.
    /// </summary>
    private void UseResource(string objName, int value, Vector3 pos)
    {
    	pos = GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(pos);
		pos = new Vector3(pos.x * multiplier - 20f, pos.y * multiplier + 7f, 20);
		
		UpdateResources updateResources = new UpdateResources{objName = objName, 
											value = value, pos = pos, 
											calculation = "-"};
		updateResources.noticeObject = PoolManager.Pools["PoolObject"].Spawn(spawnNoticeObjectMinus).gameObject;

    	UpdateResourcesNow(updateResources);
    }
    
    /// <summary>
    /// Starts OnAnotherThreadNoticeObjectCoroutine on a Loom worker thread with the boxed
    /// UpdateResources.
    /// </summary>
    public void InstantiateNoticeObjectOnAnotherThreadCoroutine(object updateResources) {
    	Loom.StartSingleThread( OnAnotherThreadNoticeObjectCoroutine, updateResources, 
    		System.Threading.ThreadPriority.Normal, true );
    }
    
    /// <summary>
    /// Runs off the main thread, so every Unity call is dispatched back: the spawn waits for its
    /// Transform, then the update is queued. updateResources is an unboxed copy, so the notice set
    /// here goes only into the copy captured by the delegate.
    /// </summary>
    void OnAnotherThreadNoticeObjectCoroutine(object obj) {
    	UpdateResources updateResources = (UpdateResources)obj;
    	
    	Transform noticeObj = Loom.DispatchToMainThreadReturn(ThreadSafeInstantiateNoticeObject, updateResources, true) as Transform;
    	if (noticeObj != null)
    		updateResources.noticeObject = noticeObj.gameObject;
    	
    	Loom.DispatchToMainThread(delegate() {
			UpdateResourcesNow(updateResources);
		}, true, true);
    }

    /// <summary>
    /// Chooses the minus or plus notice prefab from calculation and spawns it on the main thread.
    /// </summary>
    object ThreadSafeInstantiateNoticeObject(object arg) {
    	UpdateResources objUpdateResources = (UpdateResources)arg;
		return PoolManager.Pools["PoolObject"].Spawn(objUpdateResources.calculation == "-" ? spawnNoticeObjectMinus : spawnNoticeObjectPlus);
    }
    
    /// <summary>
    /// Applies one change to the label named in objName. The first matching word wins, checked in
    /// the order Food, Wood, Gold, Stone, Mana, and a name with none of them changes nothing. Every
    /// path ends in CheckObjectiveIsDone.
    /// </summary>
    private void UpdateResourcesNow(UpdateResources updateResources)
    {
    	if (updateResources.calculation == "-")
    	{
			if (updateResources.noticeObject != null) {
				updateResources.noticeObject.transform.parent = gameObject.transform;
				updateResources.noticeObject.transform.localPosition = updateResources.pos;
			}
			
			// For example, "Wood" with value 6 on a label reading "15" leaves "9". Only "Stone"
			// matches here, not "Rock".
			if (updateResources.objName.Contains("Food"))
				foodValue.Text = (int.Parse(foodValue.Text) - updateResources.value).ToString(CultureInfo.InvariantCulture);
			else if (updateResources.objName.Contains("Wood"))
				woodValue.Text = (int.Parse(woodValue.Text) - updateResources.value).ToString(CultureInfo.InvariantCulture);
			else if (updateResources.objName.Contains("Gold"))
				goldValue.Text = (int.Parse(goldValue.Text) - updateResources.value).ToString(CultureInfo.InvariantCulture);
			else if (updateResources.objName.Contains("Stone"))
				stoneValue.Text = (int.Parse(stoneValue.Text) - updateResources.value).ToString(CultureInfo.InvariantCulture);
			else if (updateResources.objName.Contains("Mana"))
				manaValue.Text = (int.Parse(manaValue.Text) - updateResources.value).ToString(CultureInfo.InvariantCulture);
			
			if (updateResources.noticeObject != null)
				updateResources.noticeObject.GetComponent<NoticeObject>().Init("-", updateResources.value, updateResources.objName);
    	}
    	else if (updateResources.calculation == "+")
    	{
			// Any negative value, including the -999 from AddResource(objName, pos), adds the
			// resource's increment instead. This branch changes a label only when a notice object
			// exists.
			if (updateResources.value < 0)
			{
				if (updateResources.noticeObject != null) {
					updateResources.noticeObject.transform.parent = gameObject.transform;
					updateResources.noticeObject.transform.localPosition = updateResources.pos;
					
					if (updateResources.objName.Contains("Food"))
					{
						// The achievement counter grows by the same amount as the label.
						AddAndCheckAchievement("2_Food_Store", "TROPHY_FOOD_STORE_INFO", foodToInc);
						foodValue.Text = (int.Parse(foodValue.Text) + foodToInc).ToString(CultureInfo.InvariantCulture);
						updateResources.noticeObject.GetComponent<NoticeObject>().Init("+", foodToInc, updateResources.objName);
					}
					else if (updateResources.objName.Contains("Wood"))
					{
						AddAndCheckAchievement("3_Wood_Devotee", "TROPHY_WOOD_DEVOTEE_INFO", woodToInc);
						woodValue.Text = (int.Parse(woodValue.Text) + woodToInc).ToString(CultureInfo.InvariantCulture);
						updateResources.noticeObject.GetComponent<NoticeObject>().Init("+", woodToInc, updateResources.objName);
					}
					else if (updateResources.objName.Contains("Gold"))
					{
						AddAndCheckAchievement("5_Gold_Rush", "TROPHY_GOLD_RUSH_INFO", goldToInc);
						goldValue.Text = (int.Parse(goldValue.Text) + goldToInc).ToString(CultureInfo.InvariantCulture);
						updateResources.noticeObject.GetComponent<NoticeObject>().Init("+", goldToInc, updateResources.objName);
					}
					else if (updateResources.objName.Contains("Stone"))
					{
						AddAndCheckAchievement("4_Stone_Collector", "TROPHY_STONE_COLLECTOR_INFO", stoneToInc);
						stoneValue.Text = (int.Parse(stoneValue.Text) + stoneToInc).ToString(CultureInfo.InvariantCulture);
						updateResources.noticeObject.GetComponent<NoticeObject>().Init("+", stoneToInc, updateResources.objName);
					}
					else if (updateResources.objName.Contains("Mana"))
					{
						AddAndCheckAchievement("6_Magic_Gatherer", "TROPHY_MAGIC_GATHERER_INFO", manaToInc);
						manaValue.Text = (int.Parse(manaValue.Text) + manaToInc).ToString(CultureInfo.InvariantCulture);
						updateResources.noticeObject.GetComponent<NoticeObject>().Init("+", manaToInc, updateResources.objName);
					}
				}
			}
			else
			{
				if (updateResources.noticeObject != null) {
					updateResources.noticeObject.transform.parent = gameObject.transform;
					// isResource means pos is still in camera space and needs the same conversion
					// as in AddResource(objName, pos).
					if (updateResources.isResource)
					{
						updateResources.pos = GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(updateResources.pos);
						updateResources.pos = new Vector3(updateResources.pos.x * multiplier - 20f, updateResources.pos.y * multiplier + 7f, 20);
						updateResources.noticeObject.transform.localPosition = updateResources.pos;
					}
					else
					{
						updateResources.noticeObject.transform.localPosition = new Vector3(updateResources.pos.x, updateResources.pos.y + 7f, 20f);
					}
				}
				
				if (updateResources.objName.Contains("Food"))
				{
					AddAndCheckAchievement("2_Food_Store", "TROPHY_FOOD_STORE_INFO", updateResources.value);
					foodValue.Text = (int.Parse(foodValue.Text) + updateResources.value).ToString(CultureInfo.InvariantCulture);
				}
                else if (updateResources.objName.Contains("Wood"))
				{
					AddAndCheckAchievement("3_Wood_Devotee", "TROPHY_WOOD_DEVOTEE_INFO", updateResources.value);
					woodValue.Text = (int.Parse(woodValue.Text) + updateResources.value).ToString(CultureInfo.InvariantCulture);
				}
                else if (updateResources.objName.Contains("Gold"))
				{
					AddAndCheckAchievement("5_Gold_Rush", "TROPHY_GOLD_RUSH_INFO", updateResources.value);
					goldValue.Text = (int.Parse(goldValue.Text) + updateResources.value).ToString(CultureInfo.InvariantCulture);
				}
                else if (updateResources.objName.Contains("Stone") || updateResources.objName.Contains("Rock"))
				{
					AddAndCheckAchievement("4_Stone_Collector", "TROPHY_STONE_COLLECTOR_INFO", updateResources.value);
					stoneValue.Text = (int.Parse(stoneValue.Text) + updateResources.value).ToString(CultureInfo.InvariantCulture);
				}
                else if (updateResources.objName.Contains("Mana"))
				{
					AddAndCheckAchievement("6_Magic_Gatherer", "TROPHY_MAGIC_GATHERER_INFO", updateResources.value);
					manaValue.Text = (int.Parse(manaValue.Text) + updateResources.value).ToString(CultureInfo.InvariantCulture);
				}
				
				if (updateResources.noticeObject != null)
                	updateResources.noticeObject.GetComponent<NoticeObject>().Init("+", updateResources.value, updateResources.objName);
			}
    	}
    	// Objectives are rechecked after every change, including subtractions.
    	CheckObjectiveIsDone();
    }

	/// <summary>
	/// HUD world position of the label for objName, falling back to the food label for unknown
	/// names.
	/// </summary>
	public Vector3 GetResourcePos(string objName) {
		if (objName.Contains("Food"))
			return foodValue.transform.position;
		else if (objName.Contains("Wood"))
			return woodValue.transform.position;
		else if (objName.Contains("Gold"))
			return goldValue.transform.position;
		else if (objName.Contains("Stone"))
			return stoneValue.transform.position;
		else if (objName.Contains("Mana"))
			return manaValue.transform.position;
		else
			return foodValue.transform.position;
	}
	
	private int HowManyWorkerNotTrapped() {
		return LevelEditor.Instance.worker.Count(eachWorker => (eachWorker.charStatus != CharStatus.Trapped));
	}
	
	/// <summary>
	/// Checks every cost against the current labels, less what earlier placements have still to
	/// pay, and starts spending only if all of them are met, so a placement is never half paid.
	/// Poison and Frozen items cost only mana and need wizards; Building items ignore their mana
	/// cost; anything else needs all five resources and enough untrapped workers.
	/// </summary>
	public bool IsHasResourceAndConsume(BlockBehaviour objToCheck, Vector3 pos) {
		// Food has no pending amount. CallUseResource takes it before its first wait, and
		// StartCoroutine runs the coroutine up to that wait before returning, so the label already
		// shows it. Poison and Frozen items spend their mana the same way, at once.
		if (objToCheck.gameObject.tag == "Poison" || objToCheck.gameObject.tag == "Frozen") {
			// For these items the wizard count is compared against workerNeeded.
			if (int.Parse(manaValue.Text) - manaToUse >= objToCheck.manaNeeded && GlobalDefines.Instance.HaveWizard >= objToCheck.workerNeeded) {
				StartCoroutine(CallUseResource(objToCheck, pos));

				return true;
			}
		} else if (objToCheck.gameObject.tag == "Building") {  
			if (int.Parse(foodValue.Text) >= objToCheck.foodNeeded
			    && int.Parse(woodValue.Text) - woodToUse >= objToCheck.woodNeeded
			    && int.Parse(goldValue.Text) - goldToUse >= objToCheck.goldNeeded
			    && int.Parse(stoneValue.Text) - stoneToUse >= objToCheck.stoneNeeded
			    && HowManyWorkerNotTrapped() >= objToCheck.workerNeeded)
			{
				StartCoroutine(CallUseResource(objToCheck, pos));

			    return true;
			}
		} else if (int.Parse(foodValue.Text) >= objToCheck.foodNeeded
		    	&& int.Parse(woodValue.Text) - woodToUse >= objToCheck.woodNeeded
		    	&& int.Parse(goldValue.Text) - goldToUse >= objToCheck.goldNeeded
		    	&& int.Parse(stoneValue.Text) - stoneToUse >= objToCheck.stoneNeeded
		    	&& int.Parse(manaValue.Text) - manaToUse >= objToCheck.manaNeeded
		    	&& HowManyWorkerNotTrapped() >= objToCheck.workerNeeded)
		{
			StartCoroutine(CallUseResource(objToCheck, pos));

			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Spends one resource at a time, 0.3 s apart, so each minus notice appears separately. The
	/// labels drop over about a second, not all at once, and what is still to be taken counts as
	/// spent meanwhile. Affordability was already checked in IsHasResourceAndConsume.
	/// </summary>
	private IEnumerator CallUseResource(BlockBehaviour objToCheck, Vector3 pos)
	{
		if (objToCheck.tag.Contains("Poison") || objToCheck.tag.Contains("Frozen")) {
			if (objToCheck.manaNeeded > 0)
				UseResource("Mana", objToCheck.manaNeeded, pos);
		} else {
			// Wood, gold and stone are reserved before the first wait, so checks made during the
			// delays see them as spent. Example: wood is 10 and item A needs 6. While A's food is
			// paid, the label still reads 10 but woodToUse is 6, so item B needing 6 sees 4 and is
			// refused.
			woodToUse += objToCheck.woodNeeded;
			goldToUse += objToCheck.goldNeeded;
			stoneToUse += objToCheck.stoneNeeded;
			// Only items with "Seller" in the name spend mana here.
			if (objToCheck.name.Contains("Seller"))
				manaToUse += objToCheck.manaNeeded;

			if (objToCheck.foodNeeded > 0) {
				UseResource("Food", objToCheck.foodNeeded, pos);
				yield return new WaitForSeconds(0.3f);
			}
			
			// Each reservation is released just before UseResource lowers the label, so label
			// minus pending stays the same.
			woodToUse -= objToCheck.woodNeeded;
			if (objToCheck.woodNeeded > 0) {
				UseResource("Wood", objToCheck.woodNeeded, pos);
				yield return new WaitForSeconds(0.3f);
			}
			
			goldToUse -= objToCheck.goldNeeded;
			if (objToCheck.goldNeeded > 0) {
				UseResource("Gold", objToCheck.goldNeeded, pos);
				yield return new WaitForSeconds(0.3f);
			}
			
			if (objToCheck.name.Contains("Seller") && objToCheck.manaNeeded > 0) {
				manaToUse -= objToCheck.manaNeeded;
				UseResource("Mana", objToCheck.manaNeeded, pos);
				yield return new WaitForSeconds(0.3f);
			}
			
			stoneToUse -= objToCheck.stoneNeeded;
			if (objToCheck.stoneNeeded > 0)
				UseResource("Stone", objToCheck.stoneNeeded, pos);
		}
	}
	
	/// <summary>
	/// Refunds an item's costs through CallAddResource.
	/// </summary>
	public void RestoreItem(BlockBehaviour objToCheck, Vector3 pos) {
		StartCoroutine(CallAddResource(objToCheck, pos));
	}
	
	/// <summary>
	/// Gives costs back in the same order and spacing as CallUseResource; mana comes back only for
	/// Poison and Frozen items. AddResource is called with resources false, so pos must already be
	/// in HUD space.
	/// </summary>
	private IEnumerator CallAddResource(BlockBehaviour objToCheck, Vector3 pos)
	{
		if (objToCheck.tag.Contains("Poison") || objToCheck.tag.Contains("Frozen")) {
			if (objToCheck.manaNeeded > 0)
				AddResource("Mana", objToCheck.manaNeeded, pos);
		} else {
			if (objToCheck.foodNeeded > 0) {
				AddResource("Food", objToCheck.foodNeeded, pos);
				yield return new WaitForSeconds(0.3f);
			}
			
			if (objToCheck.woodNeeded > 0) {
				AddResource("Wood", objToCheck.woodNeeded, pos);
				yield return new WaitForSeconds(0.3f);
			}
			
			if (objToCheck.goldNeeded > 0) {
				AddResource("Gold", objToCheck.goldNeeded, pos);
				yield return new WaitForSeconds(0.3f);
			}
			
			if (objToCheck.stoneNeeded > 0)
				AddResource("Stone", objToCheck.stoneNeeded, pos);
		}
	}
	
	/// <summary>
	/// Loads the objective file for level lvl: from persistent data in non-release builds, from
	/// Resources otherwise. It then slides the task bar in and fills valueToComplete and
	/// objCollect.
	/// </summary>
	public IEnumerator ShowObjective(int lvl)
	{
		JSONInStream loadObjective;

		if (!GlobalDefines.Instance.GameIsRelease) {
			WWW www = new WWW("file:///" + Application.persistentDataPath + "/Data/" + lvl + "/Objective.txt");
			yield return www;
			
			loadObjective = new JSONInStream(www.text);
		} else {
			TextAsset textAsset = (TextAsset)Resources.Load("Data/" + lvl + "/Objective", typeof(TextAsset));
			
			loadObjective = new JSONInStream(textAsset.text);
		}
		
		int totalObjective;
		// Entry 0 holds the number of objectives.
		loadObjective.Start(0).Content(out totalObjective).End();
		
		AnimatePosition.Do(taskBarPanel.gameObject, EZAnimation.ANIM_MODE.To, 
			new Vector3(-152.5f, taskBarPanel.transform.localPosition.y, taskBarPanel.transform.localPosition.z), EZAnimation.linear, 0.5f, 0f, null, null);
		
		for (int i = 0; i < taskSlot.Length; i++)
		{
			// For example, totalObjective 2 hides slots 2 and 3 and plays panel animation 1. A
			// count outside 1 to 4 plays no animation.
			if (i > (totalObjective - 1))
			{
				taskSlot[i].Hide(true);
				taskSlot[i].spriteText.Hide(true);
			}
		}
		
		if (totalObjective == 1)
			taskBarPanel.PlayAnim(0);
		else if (totalObjective == 2)
			taskBarPanel.PlayAnim(1);
		else if (totalObjective == 3)
			taskBarPanel.PlayAnim(2);
		else if (totalObjective == 4)
			taskBarPanel.PlayAnim(3);
		
		// Entry i + 1 is slot i's target and entry i + 5 its type, so slot 0 reads entries 1 and 5
		// and slot 3 reads 4 and 8. All four slots are read whatever the count.
		for (int i = 0; i < valueToComplete.Length; i++)
		{
			loadObjective.Start(0).Content(i + 1, out valueToComplete[i]).Content(i + 1 + 4, out objCollect[i]).End();
		}
		
		RefreshObjective();
	}
	
	/// <summary>
	/// Sets each slot's text from the key "TaskLevel{level}_{slot}", adding the target in brackets
	/// when it is above 0. For level 7, slot 0, target 30, the text is that of "TaskLevel7_1" plus
	/// " (30)". For "no" slots the number is the count of tagged objects left.
	/// </summary>
	protected void RefreshObjective()
	{
		for (int i = 0; i < taskSlot.Length; i++)
		{
			if (valueToComplete[i] > 0) {
				taskSlot[i].Text = TextManager.GetText("TaskLevel" + GlobalDefines.Instance.NowLevel + "_" + (i + 1).ToString(CultureInfo.InvariantCulture), false) + " (" + valueToComplete[i].ToString(CultureInfo.InvariantCulture) + ")";
			} else {
				taskSlot[i].Text = TextManager.GetText("TaskLevel" + GlobalDefines.Instance.NowLevel + "_" + (i + 1).ToString(CultureInfo.InvariantCulture), false);
			}
		}
	}
	
	/// <summary>
	/// Slides the bar out to x 152.5, then shows and enables every slot again.
	/// </summary>
	public void HideObjective()
	{
		taskBarPanel.PlayAnim(3);
		
		AnimatePosition.Do(taskBarPanel.gameObject, EZAnimation.ANIM_MODE.To, 
			new Vector3(152.5f, taskBarPanel.transform.localPosition.y, taskBarPanel.transform.localPosition.z), EZAnimation.linear, 1f, 0f, null, null);
		
		foreach (UIButton tSlot in taskSlot)
		{
			tSlot.Hide(false);
			tSlot.spriteText.Hide(false);
			tSlot.controlIsEnabled = true;
		}
	}
	
	/// <summary>
	/// Sets each slot's controlIsEnabled to whether its objective is still open, and starts the win
	/// once all four are met.
	/// </summary>
	public void CheckObjectiveIsDone()
	{
		GameObject[] goldMines = GameObject.FindGameObjectsWithTag("Objective1");
		GameObject[] mushroomFarms = GameObject.FindGameObjectsWithTag("Objective2");
		GameObject[] woodCutters = GameObject.FindGameObjectsWithTag("Objective3");
		GameObject[] stoneCutters = GameObject.FindGameObjectsWithTag("Objective4");
		int resultWorker = LevelEditor.Instance.worker.Count(eachWorker => (eachWorker.charStatus != CharStatus.Trapped));
		
		bool[] alreadyCheck = new bool[4];
		for (int i = 0; i < alreadyCheck.Length; i++)
			alreadyCheck[i] = false;
		
		//Gold Mine
		if (objCollect[0].ToLower() == "no")
		{
			// For example, "no" on slot 0 with two Objective1 objects keeps the slot open with
			// count 2; at zero it is met.
			if (goldMines.Length < 1 && taskSlot[0].controlIsEnabled)
				taskSlot[0].controlIsEnabled = false;
			else if (goldMines.Length > 0 && !taskSlot[0].controlIsEnabled)
				taskSlot[0].controlIsEnabled = true;
			
			valueToComplete[0] = goldMines.Length;
			alreadyCheck[0] = true;
		}
		
		//Mushroom Farm
		if (objCollect[1].ToLower() == "no")
		{
			if (mushroomFarms.Length < 1 && taskSlot[1].controlIsEnabled)
				taskSlot[1].controlIsEnabled = false;
			else if (mushroomFarms.Length > 0 && !taskSlot[1].controlIsEnabled)
				taskSlot[1].controlIsEnabled = true;
			
			valueToComplete[1] = mushroomFarms.Length;
			alreadyCheck[1] = true;
		}
		
		//Wood Cutter
		if (objCollect[2].ToLower() == "no")
		{
			if (woodCutters.Length < 1 && taskSlot[2].controlIsEnabled)
				taskSlot[2].controlIsEnabled = false;
			else if (woodCutters.Length > 0 && !taskSlot[2].controlIsEnabled)
				taskSlot[2].controlIsEnabled = true;
			
			valueToComplete[2] = woodCutters.Length;
			alreadyCheck[2] = true;
		}
		
		//Stone Cutter
		if (objCollect[3].ToLower() == "no")
		{
			if (stoneCutters.Length < 1 && taskSlot[3].controlIsEnabled)
				taskSlot[3].controlIsEnabled = false;
			else if (stoneCutters.Length > 0 && !taskSlot[3].controlIsEnabled)
				taskSlot[3].controlIsEnabled = true;
			
			valueToComplete[3] = stoneCutters.Length;
			alreadyCheck[3] = true;
		}
		
		// Slots not marked "no" stay open while the amount is below the target: "food" with target
		// 50 is open at a label of "48" and met at "50". An unknown type leaves the slot as it
		// was.
		for (int i = 0; i < alreadyCheck.Length; i++)
		{
			if (!alreadyCheck[i])
			{
				switch (objCollect[i].ToLower())
				{
					case "food":	taskSlot[i].controlIsEnabled = int.Parse(foodValue.Text) < valueToComplete[i]; break;
					case "wood":	taskSlot[i].controlIsEnabled = int.Parse(woodValue.Text) < valueToComplete[i]; break;
					case "stone":	taskSlot[i].controlIsEnabled = int.Parse(stoneValue.Text) < valueToComplete[i]; break;
					case "gold":	taskSlot[i].controlIsEnabled = int.Parse(goldValue.Text) < valueToComplete[i]; break;
					case "mana":	taskSlot[i].controlIsEnabled = int.Parse(manaValue.Text) < valueToComplete[i]; break;
					case "worker":	taskSlot[i].controlIsEnabled = resultWorker < valueToComplete[i]; break;
				}
			}
		}
		
		//Win Level
		if (!taskSlot[0].controlIsEnabled && !taskSlot[1].controlIsEnabled && !taskSlot[2].controlIsEnabled && !taskSlot[3].controlIsEnabled && TimerBehave.Instance.sequence != 200)
		{
			isWin = true;
			AudioMaxi.FadeOutBGM();
			StartCoroutine(WaitAWhileToWin());
			
			//stop goblin
			foreach (CharacterBehavior tmpGoblin in LevelEditor.Instance.goblin)
			{
				tmpGoblin.GetComponent<EnemySpawnBehave>().StopCallEnemyToSpawn();
			}
			
			//stop witch
			foreach (CharacterBehavior tmpWitch in LevelEditor.Instance.witch)
			{
				tmpWitch.GetComponent<EnemySpawnBehave>().StopCallEnemyToSpawn();
			}
		}
		
		// Once the results screen exists, the slot texts are no longer rewritten.
		if (Statistic.Instance == null)
			RefreshObjective();
	}
	
	/// <summary>
	/// Win sequence: stops the timer, refunds queued items, locks input and plays the characters'
	/// win pose. It then runs the level's win animation if the level is listed, and shows the
	/// statistics screen.
	/// </summary>
	IEnumerator WaitAWhileToWin()
	{
		TimerBehave.Instance.sequence = 200;
		
		if (LevelEditor.Instance.queueItem != null) {
			foreach (UIButton objectToDelete in LevelEditor.Instance.queueItem)
			{
				objectToDelete.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				// Items named "Direct" are not refunded. The refund position is the camera-local
				// offset doubled, without the -20 and +7 shift.
				if (!objectToDelete.name.Contains("Direct"))
					RestoreItem(objectToDelete.GetComponent<BlockBehaviour>(), GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(objectToDelete.transform.position) * multiplier);
				
				if (objectToDelete.tag.Contains("Building") && objectToDelete.GetComponent<BuildingDummy>().icon != null)
				{
					objectToDelete.GetComponent<BuildingDummy>().icon.GetComponentInChildren<IconUpgrade>().sequence = 0;
				}
				
				// Removes only the first child button named "Queue", then leaves the loop.
				foreach (UIButton button in objectToDelete.gameObject.GetComponentsInChildren<UIButton>().Where(button => button.name == "Queue"))
				{
					Destroy(button.gameObject);
					break;
				}
			}
			LevelEditor.Instance.queueItem.Clear();
		}
		
		yield return new WaitForSeconds (0.2f);

		UIManager.instance.LockInput();
		
		bool pass = false;
		// The loop makes a single pass: each worker or wizard not Idle at its turn costs one
		// frame, then pass becomes true.
		while (!pass)
		{
			foreach(CharacterBehavior worker in LevelEditor.Instance.worker)
			{
				if (worker.charStatus != CharStatus.Idle)
				{
					yield return null;
				}
			}
			
			foreach(CharacterBehavior wizard in LevelEditor.Instance.wizard)
			{
				if (wizard.charStatus != CharStatus.Idle)
				{
					yield return null;
				}
			}
			pass = true;
		}
		
		// Characters stop pathing and turn to a fixed yaw of -135 degrees for the win animation.
		foreach (CharacterBehavior worker in LevelEditor.Instance.worker)
		{
			worker.GetComponent<AIPathMod>().canMove = false;
			worker.GetComponentInChildren<Animation>().Play("win");
			worker.transform.eulerAngles = new Vector3(0f, -135f, 0f);
		}
		
		foreach (CharacterBehavior wizard in LevelEditor.Instance.wizard)
		{
			wizard.GetComponent<AIPathMod>().canMove = false;
			wizard.GetComponentInChildren<Animation>().Play("win");
			wizard.transform.eulerAngles = new Vector3(0f, -135f, 0f);
		}
		
		AudioMaxi.PlaySFX("goal");

		yield return new WaitForSeconds (1.2f);

		if (Module.CheckItem(GlobalDefines.Instance.NowLevel.ToString(CultureInfo.InvariantCulture), ListLevelWinWithAnim) != -1) {
			LevelEditor.Instance.WinGotoObject(GlobalDefines.Instance.NowLevel);
			yield return new WaitForSeconds(2f);
		}
		
		UIManager.instance.UnlockInput();
		
		// The statistics screen spawns 40 units in front; its presence also stops RefreshObjective
		// in CheckObjectiveIsDone.
		Transform objStat = PoolManager.Pools["PoolObject"].Spawn(spawnStatistic);
    	if (objStat != null) {
			objStat.name = "Statistic";
			objStat.transform.parent = transform;
            objStat.transform.localPosition = new Vector3(0f, 0f, -40f);
		}
		
		yield return new WaitForSeconds (3.8f);

		AudioMaxi.FadeInBGM();
	}
	
	public void FadeInBlackTexture() {
		FadeInBlackTexture(false, false);
	}
	
	/// <summary>
	/// Covers the screen with a random loading image, one of image1 to image10, and blocks clicks
	/// and input. When the 0.5 s fade of the "Finish" sprite ends, it loads the next scene.
	/// isRestart is checked before isToMainMenu; with neither set, the world map follows.
	/// </summary>
	public void FadeInBlackTexture(bool isRestart, bool isToMainMenu)
	{
		exSprite blackTexture = GameObject.FindGameObjectWithTag("Respawn").GetComponent<exSprite>();
		GlobalDefines.Instance.IdxImageLoading = Random.Range(1, 11);
		blackTexture.renderer.material.mainTexture = Resources.Load("Loading/image" + GlobalDefines.Instance.IdxImageLoading) as Texture;
		FadeSpriteEx2d.Do(blackTexture, Ex2dAnimation.ANIM_MODE.To, 
			new Color(1f, 1f, 1f, 1f), Ex2dAnimation.linear, 0.5f, 0f, null, null);
		
		exSprite blackTextureFinish = GameObject.FindGameObjectWithTag("Finish").GetComponent<exSprite>();
		blackTextureFinish.GetComponent<BoxCollider>().enabled = true;
		UIManager.instance.LockInput();
		
		if (isRestart)
		{
			FadeSpriteEx2d.Do(blackTextureFinish, Ex2dAnimation.ANIM_MODE.To,
				new Color(1f, 1f, 1f, 1f), Ex2dAnimation.linear, 0.5f, 0f, null, RestartGamePlay);
		}
		else if (isToMainMenu)
		{
			FadeSpriteEx2d.Do(blackTextureFinish, Ex2dAnimation.ANIM_MODE.To,
				new Color(1f, 1f, 1f, 1f), Ex2dAnimation.linear, 0.5f, 0f, null, GoBackToMainMenu);
		}
		else
		{
			FadeSpriteEx2d.Do(blackTextureFinish, Ex2dAnimation.ANIM_MODE.To,
				new Color(1f, 1f, 1f, 1f), Ex2dAnimation.linear, 0.5f, 0f, null, GoBackToWorldMap);
		}
	}
	
	/// <summary>
	/// Resets Time.timeScale before leaving. After level 46, NowLevel is set to 45 and the "Movie"
	/// scene plays "Ending"; otherwise the world map loads through "Loading".
	/// </summary>
	private void GoBackToWorldMap(Ex2dAnimation anim)
	{
		Time.timeScale = 1f;
		UIManager.instance.UnlockInput();
		
		if (GlobalDefines.Instance.NowLevel == 46)
		{
			GlobalDefines.Instance.NowLevel = 45;
			GlobalDefines.Instance.LevelToLoad = "Ending";
			Application.LoadLevel("Movie");
		}
		else
		{
			GlobalDefines.Instance.LevelToLoad = "WorldMap";
			Application.LoadLevel("Loading");
		}
	}
	
	private void GoBackToMainMenu(Ex2dAnimation anim)
	{
		UIManager.instance.UnlockInput();
		
		GlobalDefines.Instance.LevelToLoad = "MainMenu";
		Application.LoadLevel("Loading");
	}
	
	private void RestartGamePlay(Ex2dAnimation anim)
	{
		UIManager.instance.UnlockInput();
		
		GlobalDefines.Instance.LevelToLoad = "Leveling";
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Callback for the end of a popup's fade-in: starts its 2 s hold.
	/// </summary>
	private void FinishedFadeInAchievement(EZAnimation anim)
	{
		StartCoroutine(WaitAWhileToFadeOutAchievement((UIButton)anim.GetSubject()));
	}
	
	/// <summary>
	/// Keeps a popup up for 2 s, then fades it out over 1 s. FinishedFadeOutAchievement then
	/// destroys it and sets achievementSequence back to 0.
	/// </summary>
	private IEnumerator WaitAWhileToFadeOutAchievement(UIButton obj)
	{
		yield return new WaitForSeconds (2f);

		FadeSprite.Do(obj, EZAnimation.ANIM_MODE.FromTo, 
			new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), EZAnimation.linear, 1f, 0f, null, FinishedFadeOutAchievement);
	}
	
	private void FinishedFadeOutAchievement(EZAnimation anim)
	{
		var objAchievenment = (UIButton)anim.GetSubject();

		Destroy(objAchievenment.gameObject);
		achievementSequence = 0;
	}
	
	/// <summary>
	/// Display time of a popup: after 3 s LateUpdate dismisses it.
	/// </summary>
	private IEnumerator WaitAWhileBeforeDestroyAchievement()
	{
		yield return new WaitForSeconds (3f);

		achievementSequence = 100;
	}
	
	/// <summary>
	/// 0.5 s gap before the next queued popup.
	/// </summary>
	private IEnumerator WaitAWhileBeforeCheckAchievement()
	{
		yield return new WaitForSeconds (0.5f);

		achievementSequence = 0;
	}
	
	public void AddAndCheckAchievement(string objName, string localizationName)
	{
		AddAndCheckAchievement(objName, localizationName, 1);
	}
	
	/// <summary>
	/// Counts progress only while the achievement is locked (0). The goal is the first run of
	/// digits in the localized description. For example, with a text containing 200 and a count of
	/// 195, a gain of 5 unlocks it. With no digits, the first call unlocks.
	/// </summary>
	public void AddAndCheckAchievement(string objName, string localizationName, int valueToInc)
	{
		if (SaveStructure.achievement[objName] == 0) {
			SaveStructure.achievementCount[objName] += valueToInc;
			Match valueToCheck = Regex.Match(TextManager.GetText(localizationName, false), "(\\d+)");
			if (valueToCheck.Success) {
				if (SaveStructure.achievementCount[objName] >= int.Parse(valueToCheck.Groups[1].Value))
				{
					SetAndCallAchievement(objName);
				}
			} else {
				SetAndCallAchievement(objName);
			}
		}
	}
	
	/// <summary>
	/// Progress counted during the level is saved when this HUD is destroyed.
	/// </summary>
	protected void OnDestroy()
	{
		SaveStructure.Save();
	}
	
	/// <summary>
	/// Marks the achievement unlocked and queues the popup whose prefab name equals objName. With
	/// no match the flag is still set, but nothing is shown.
	/// </summary>
	public void SetAndCallAchievement(string objName)
	{
		SaveStructure.achievement[objName] = 1;
		AudioMaxi.PlaySFX("popAchievementUp");
		
		foreach (Transform obj in spawnAchievements)
		{
			if (obj.name == objName)
			{
				Transform objAchievementSpawn = PoolManager.Pools["PoolObject"].Spawn(obj);
		    	if (objAchievementSpawn != null) {
					objAchievementSpawn.name = obj.name;
					objAchievementSpawn.transform.parent = transform;
		            objAchievementSpawn.transform.localPosition = new Vector3(0f, 215f, -32f);
					SetAndCallAchievementContinue(objAchievementSpawn.gameObject);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Sets layer visibility: text layers with "1" or "3" in the name are opaque and other text
	/// layers transparent; plain layers are opaque only with "Active" in the name. Each text is
	/// then replaced with the localized text of its current value, and the popup is moved to y
	/// -1000 and added to the queue.
	/// </summary>
	private void SetAndCallAchievementContinue(GameObject obj)
	{
		if (obj != null) {
			foreach (SpriteRoot sprite in obj.GetComponent<UIListItem>().layers)
			{
				if (sprite.GetComponent<UIButton>().spriteText != null)
				{
					if (sprite.GetComponent<UIButton>().name.Contains("1") || sprite.GetComponent<UIButton>().name.Contains("3"))
					{
						sprite.GetComponent<UIButton>().spriteText.SetColor(new Color(1f, 1f, 1f, 1f));
					}
					else
					{
						sprite.GetComponent<UIButton>().spriteText.SetColor(new Color(1f, 1f, 1f, 0f));
					}
				}
				else
				{
					sprite.GetComponent<UIButton>().SetColor(sprite.GetComponent<UIButton>().name.Contains("Active") ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0f));
				}
			}
			
			foreach (SpriteRoot sprite in obj.GetComponent<UIListItem>().layers)
			{
				if (sprite.GetComponent<UIButton>().spriteText != null)
				{
                    sprite.GetComponent<UIButton>().spriteText.Text = TextManager.GetText(sprite.GetComponent<UIButton>().spriteText.text, false);
				}
			}
			
			obj.transform.parent = gameObject.transform;
	        obj.transform.localPosition = new Vector3(0f, -1000f, -80f);
			showAchievementQueue.Add(obj);
		}
	}
	
	/// <summary>
	/// Ends the 0.5 s transition after the start click and enters play.
	/// </summary>
	private IEnumerator WaitAWhileToSwitchSequence0()
	{
		yield return new WaitForSeconds (0.5f);

		sequence = 0;
	}
	
	private void CallPause(IUIObject obj)
	{
		CallPause();
	}
	
	/// <summary>
	/// Opens the tips menu and blocks Escape handling while it is up.
	/// </summary>
	private void CallMenuTips(IUIObject obj)
	{
		Transform objMenuTips = PoolManager.Pools["PoolObject"].Spawn(spawnMenuTips);
    	if (objMenuTips != null) {
			objMenuTips.name = "Menu_Tips";
			objMenuTips.transform.parent = transform;
			objMenuTips.transform.localPosition = new Vector3(0f, 0f, -30f);
		}
			
		checkPauseSequence = 100;
	}
	
	/// <summary>
	/// Opens the pause menu in game option mode and blocks further Escape handling.
	/// </summary>
	private void CallPause()
	{
		GlobalDefines.Instance.OptionMode = OptionMode.Game;
		Transform objPause = PoolManager.Pools["PoolObject"].Spawn(spawnPause);
    	if (objPause != null) {
			objPause.name = "Pause";
			objPause.transform.parent = transform;
			objPause.transform.localPosition = new Vector3(0f, 0f, -40f);
		}
			
		checkPauseSequence = 100;
	}
	
	/// <summary>
	/// Drives three state machines each frame: Escape handling, the HUD phase with the start click
	/// and cheat keys, and the achievement popup queue.
	/// </summary>
	public void LateUpdate()
	{
		switch (checkPauseSequence)
		{
			case 0:
				if (Input.GetKeyUp(KeyCode.Escape) && !UIManager.instance.blockInput)
				{
					// Inside a level, Escape pauses unless a Loading object exists; elsewhere it
					// fades to the main menu.
					if (GlobalDefines.Instance.LevelToLoad == "Leveling")
					{
						if (Loading.Instance == null)
							CallPause();
					}
					else
					{
						FadeInBlackTexture(false, true);
						checkPauseSequence = 100;
					}
				}
				break;
			case 100:
				break;
		}
		
		switch (sequence)
		{
			//InGame
			case 0:
				//Cheat Win
				if (GlobalDefines.Instance.CheatMode)
				{
					// Ctrl+Shift+F1 forces a win unless the level is listed in
					// ListLevelWinWithAnim. sequence becomes 100 in every case, so the cheat keys
					// stop working afterwards.
					if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F1))
					{
						AudioMaxi.FadeOutBGM();
						if (TimerBehave.Instance.sequence != 200)
						{
							if (Module.CheckItem(GlobalDefines.Instance.NowLevel.ToString(CultureInfo.InvariantCulture), ListLevelWinWithAnim) == -1)
							{
								isWin = true;
								StartCoroutine(WaitAWhileToWin());
							}
						}
						sequence = 100;
					}
					
					if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F2))
					{
						// The labels change without CheckObjectiveIsDone, so objectives update at
						// the next resource change.
						foodValue.Text = "500";
						woodValue.Text = "500";
						goldValue.Text = "500";
						stoneValue.Text = "500";
						manaValue.Text = "500";
					}
					
					if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F3))
					{
						PowerUpBehave.Instance.timerPowerUpProgressBar.Value = 1f;
					}
				}
				break;
            case 100:
            	break;
			
			//Begin Game
			case 200:
				// A press while a pause or tips menu is open does not start the level.
				if (Input.GetMouseButtonDown(0) && checkPauseSequence == 0)
				{
					HideClickToStart();
					sequence = 300;
					StartCoroutine(WaitAWhileToSwitchSequence0());
				}
				break;
		}
		
		switch (achievementSequence)
		{
			// One popup at a time: 0 shows the head and starts the 3 s timer, 10 waits, 100
			// dismisses and removes it, and 110 waits 0.5 s before returning to 0.
			case 0:
				if (showAchievementQueue.Count > 0)
				{
					showAchievementQueue[0].transform.localPosition = new Vector3(0f, 200f, -80f);
					SettingStructure.BringInObjectWithoutFadeIn(showAchievementQueue[0]);
					StartCoroutine(WaitAWhileBeforeDestroyAchievement());
					achievementSequence = 10;
				}
				break;
			case 10:
				break;
			case 100:
				SettingStructure.DismissObject(showAchievementQueue[0]);
				showAchievementQueue.RemoveAt(0);
				StartCoroutine(WaitAWhileBeforeCheckAchievement());
				achievementSequence = 110;
				break;
			case 110:
				break;
		}
	}
}
