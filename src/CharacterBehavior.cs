/*
 * Moves in-game characters over an A* grid and runs their jobs, choosing behaviour from the
 * GameObject name: workers gather, build and repair, wizards cure poisoned or frozen targets,
 * goblins steal, and trolls walk to set points. Entry points such as GoToProcessing and
 * ReturningToHouse snap a destination to the nearest node and ask the Seeker for a path. Begin*
 * callbacks then start the walk or handle an unreachable target. EnterProcessingStatus starts the
 * work at the target, and Update steps five independent integer state machines. buttonProcessItem
 * (the current target) and charStatus tie these steps together, alongside state kept in the
 * LevelEditor, UserInterface and GlobalDefines singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using JsonFx.Json;
using JsonFx.Serialization;
using UnityEngine;
using OfflineData;
using ES2Internal;
using PathologicalGames;

/// <summary>
/// Script that handles all characters available in-game.
/// Including Worker, Goblin, and Witch.
/// This script also manages all of the movement, death, and stealing events of these characters.
/// </summary>
public class CharacterBehavior : MonoBehaviour
{
	#region Public Variables
	/// <summary>
	/// The repair instantiante emitter.
	/// </summary>
	[HideInInspector]
	public ParticleEmitter repairInstantiantePar;
	
	/// <summary>
	/// The path of this character.
	/// </summary>
	[HideInInspector]
	public string path;
	
	/// <summary>
	/// Variable to check if this character helping to build or to resque.
	/// </summary>
	public bool isHelping = false;

	/// <summary>
	/// The item button process.
	/// </summary>
	public UIButton buttonProcessItem;
	
	/// <summary>
	/// The progress bar.
	/// </summary>
	public UIProgressBar progressBar;
	
	/// <summary>
	/// The tool.
	/// </summary>
	public MeshRenderer[] tool;
	
	/// <summary>
	/// The character skin.
	/// </summary>
	public SkinnedMeshRenderer characterSkin;
	
	/// <summary>
	/// The tool skinned.
	/// </summary>
	public SkinnedMeshRenderer[] toolSkinned;
	
	/// <summary>
	/// The character shadow.
	/// </summary>
	public UIButton charShadow;
	
	/// <summary>
	/// The default speed.
	/// </summary>
	public float defaultSpeed = 0;
	
	/// <summary>
	/// The enemy default speed.
	/// </summary>
	public float enemyDefaultSpeed = 0;
	
	/// <summary>
	/// The enemy returning default speed.
	/// </summary>
	public float enemyReturningDefaultSpeed = 0;
	
	/// <summary>
	/// The process sequence.
	/// </summary>
	public int processSequence = 0;
	
	/// <summary>
	/// The process building sequence.
	/// </summary>
	public int processBuildingSequence = 0;
	
	/// <summary>
	/// The process self destruct sequence.
	/// </summary>
	public int processSeftDestructSequence = 0;
	
	/// <summary>
	/// The sequence.
	/// </summary>
	public int sequence = 0;
	
	/// <summary>
	/// The start position.
	/// </summary>
	public Vector3 startPosition;
	
	/// <summary>
	/// Animation SFX.
	/// </summary>
	public Animation animationSfx;

	/// <summary>
	/// The charstatus.
	/// </summary>
	public CharStatus charStatus = CharStatus.Idle;
	
	/// <summary>
	/// Is still teleporting.
	/// </summary>
	[HideInInspector]
	public bool isStillTeleporting = false;
	
	/// <summary>
	/// The user clicked.
	/// </summary>
	[HideInInspector]
	public bool userClicked = false;
	
	/// <summary>
	/// The is teleporting.
	/// </summary>
	[HideInInspector]
	public bool isTeleporting = false;
	#endregion
	
	#region Protected Variables
	/// <summary>
	/// Bounds for the random walk speed used on idle wanders and while standing at a job;
	/// UnityEngine.Random.Range with floats returns a value from 8 to 9 inclusive.
	/// </summary>
	protected float minDefaultIdleSpeed = 8f;
	protected float maxDefaultIdleSpeed = 9f;
	/// <summary>
	/// Length of the current single-worker or wizard job. EnterProcessingStatus and
	/// WaitWizardAnimAWhile set it just before turning it into timeProcessEachFrame.
	/// </summary>
	protected float timeProcess = 2.0f;
	/// <summary>
	/// Progress fill rate shared by the worker's own bar and the target's building bar; the formula
	/// that sets it reduces to 1 divided by the job length.
	/// </summary>
	protected float timeProcessEachFrame = 0;
	/// <summary>
	/// Length of a building or BlockStone2 job, chosen in Update's building state 80 before the
	/// rate is derived from it.
	/// </summary>
	protected float timeProcessBuilding = 5.0f;
	/// <summary>
	/// Name, stolen name and tag of the last harvested or taken item. StoreAndDestroyResource and
	/// the goblin steal coroutines fill them before the target is destroyed, so
	/// AddResourcesToInterface can still credit the right resource after the character reaches
	/// home.
	/// </summary>
	protected string resourcesName = string.Empty;
	protected string stolenResourcesName = string.Empty;
	protected string resourcesTag = string.Empty;
	
	/// <summary>
	/// Children of the current target, scanned by EnterProcessingStatus for the first Queue marker
	/// to remove.
	/// </summary>
	protected UIButton[] queueObject;
	protected UIButton[] resources;
	
	/// <summary>
	/// Last completed-object instance loaded from Resources (BoatComplete, the bridge variants,
	/// CastleComplete), placed at the object it replaces.
	/// </summary>
	protected GameObject parGetResource;
	
	protected Bezier bezierGetResource;
	
	/// <summary>
	/// UI camera found by name in Start; the fairy effect is parented to it.
	/// </summary>
	protected Camera uiCam;
	
	protected Vector3 posResource;
	/// <summary>
	/// Idle wander toggle. Vector3.zero means the next idle walk is a wide random wander; any other
	/// value is the spot that wander started from, to which the following idle walk returns.
	/// </summary>
	protected Vector3 lastIdlePos = Vector3.zero;
	protected Pathfinding.Node chosenNode;
	protected Pathfinding.Int3 posToWalk;
	
	protected UIProgressBar progressBarBuilding;
	
	/// <summary>
	/// Position of a Clear-tagged target saved by UpdatePath before the block may be moved 1000
	/// units down; the completed bridge is placed here.
	/// </summary>
	protected Vector3 resourcesPos;
	
	/// <summary>
	/// Amounts from the target's BlockBehaviour gives and gives2; the second is credited only for
	/// combined wood/stone/gold items.
	/// </summary>
	protected int givenResource = 0;
	protected int givenResource2 = 0;
	
	/// <summary>
	/// 0 while the character is free, 100 once SetCharacterTrapped has run. Failure branches trap
	/// only when it is 0, and Update's state 100 waits for teleport mode before sending the
	/// character home and resetting it.
	/// </summary>
	protected int teleportSequence = 0;
	
	/// <summary>
	/// Outbound worker path kept by BeginRun; BeginReturning reverses this list in place and uses
	/// it as the route home instead of the freshly computed one.
	/// </summary>
	protected Pathfinding.Path previousPath;
	
	/// <summary>
	/// Set after a teleport so the next BeginRun, whose path starts at the exit teleporter, is not
	/// stored as the route to reverse; BeginRun clears it after one use.
	/// </summary>
	protected bool dontStorePath = false;
	
	/// <summary>
	/// True when a worker heads home without cargo; selects the lari clip over lari_karung and
	/// keeps the karung mesh hidden.
	/// </summary>
	protected bool isGoingHome = false;
	
	/// <summary>
	/// Target position captured when a worker or wizard starts running, so a teleport can resume
	/// toward it; WaitRotationTeleportStart takes a copy and clears it.
	/// </summary>
	protected Vector3 btnProcessItemPos;
	
	/// <summary>
	/// Set by SwitchFromTrappedToIdle for wizards so the next idle stop keeps the wizard's current
	/// position as its new standing spot instead of snapping back to the old one.
	/// </summary>
	protected bool isWizardReleaseFromTrap = false;
	#endregion
	
	#region Monobehaviour Functions
	/// <summary>
	/// Start function of this instance.
	/// </summary>
	public void Start()
	{
		// These assignments replace any inspector values. Wizards later run at defaultSpeed minus
		// 80, that is 100.
		defaultSpeed = 180f;
		enemyDefaultSpeed = 100.0f;
		enemyReturningDefaultSpeed = 80.0f;
		
		uiCam = GameObject.Find("UI Camera").GetComponent<Camera>();
		
		// Switches each animation state to Blend mode before any clip is played.
		foreach (AnimationState animState in GetComponentInChildren<Animation>().animation)
		{
			animState.blendMode = AnimationBlendMode.Blend;
		}
		
		// Name checks decide the character kind throughout; here a substring match is used, while
		// the Begin* callbacks compare names exactly.
		if (this.gameObject.name.Contains("Worker"))
		{
			GetComponentInChildren<Animation>().Play("diam1");
		}
		else if (this.gameObject.name.Contains("Wizard"))
		{
			GetComponentInChildren<Animation>().Play("idle");
		}
	}
	
	/// <summary>
	/// Goes to processing.
	/// </summary>
	/// <param name='pos'>
	/// Position.
	/// </param>
	public void GoToProcessing(Vector3 pos)
	{
		// StopCoroutine with a string only stops coroutines that were started with the string
		// overload.
		StopCoroutine("WaitForIdle");
		
		// Original end point makes the path finish at the requested position instead of a point on
		// the closest node.
		GetComponent<Seeker>().startEndModifier.exactEndPoint = StartEndModifier.Exactness.Original;
		this.charStatus = CharStatus.Returning;
		
		// Snaps the destination to the nearest walkable node. Int3 positions are stored in
		// thousandths of a world unit, so dividing each axis by 1000 gives world coordinates, e.g.
		// x = 125000 becomes 125.
		Pathfinding.Int3 posToWalk = AstarPath.active.GetNearest(pos, Pathfinding.NNConstraint.Default).node.position;

		GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
			new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f),
			this.BeginBack);
	}
	
	/// <summary>
	/// Path callback for trips home started by GoToProcessing(Vector3) and by a teleport exit. A
	/// non-empty path starts walking at enemyDefaultSpeed (100) for Enemy-tagged objects or
	/// defaultSpeed (180) otherwise; a wizard is then slowed to 100.
	/// </summary>
	private void BeginBack(Pathfinding.Path p)
	{
		if (p.path.Count > 0)
		{
			teleportSequence = 0;
			GetComponent<AIPathMod>().canMove = true;
			GetComponent<AIPathMod>().speed = this.gameObject.tag.Contains("Enemy") ? this.enemyDefaultSpeed : this.defaultSpeed;
			foreach (MeshRenderer tool in this.tool)
			{
				tool.enabled = false;
			}
			
			foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
			{
				toolSkinned.enabled = false;
			}
			
			if (this.gameObject.name == "Worker")
			{
				GetComponentInChildren<ParticleEmitter>().emit = true;
				GetComponentInChildren<Animation>().Play("lari");
			}
			else if (this.gameObject.name == "Wizard")
			{
				GetComponent<AIPathMod>().speed = (this.defaultSpeed - 80f);
				GetComponentInChildren<Animation>().Play("terbang");
			}
		}
		else
		{
			// An empty path means no route. Only a character not already trapped (teleportSequence
			// 0) is marked trapped; helpers stay, others also request a path back to
			// startPosition.
			if(teleportSequence == 0)
			{
				SetCharacterTrapped();
				
				if(!isHelping)
					ReturningToHouse(startPosition);
			}
		}
	}
	
	/// <summary>
	/// Starts a path request and returns the Path object at once, before it is computed;
	/// CheckIfWorkerTrapped waits 0.1 s and then reads its node count. Returns null when the item
	/// is null or has no nearest node.
	/// </summary>
	public Pathfinding.Path TestGoToProcessing(UIButton itemToCollect)
	{
		if(itemToCollect != null)
		{
			Pathfinding.Node toWalkNode = AstarPath.active.GetNearest(itemToCollect.transform.position, Pathfinding.NNConstraint.Default).node;
			if(toWalkNode != null)
			{
				Pathfinding.Int3 posToWalk = toWalkNode.position;
				
				return GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
					new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f));
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same probe for a plain position, used with the house checkpoint to test whether the
	/// character can still get home.
	/// </summary>
	public Pathfinding.Path TestGoToProcessing(Vector3 pos)
	{
		Pathfinding.Node toWalkNode = AstarPath.active.GetNearest(pos, Pathfinding.NNConstraint.Default).node;
		
		if(toWalkNode != null)
		{
			Pathfinding.Int3 posToWalk = toWalkNode.position;
			
			return GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
				new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f));
		}
		
		return null;
	}
	
	/// <summary>
	/// Goes to processing.
	/// </summary>
	/// <param name='itemToCollect'>
	/// Item to collect.
	/// </param>
	public void GoToProcessing(UIButton itemToCollect)
	{
		// Vector3.zero as posToGo means the item's own position is the destination.
		GoToProcessing(itemToCollect, Vector3.zero);
	}
	
	/// <summary>
	/// Goes to processing.
	/// </summary>
	/// <param name='itemToCollect'>
	/// Item to collect.
	/// </param>
	/// <param name='posToGo'>
	/// Position to go.
	/// </param>
	public void GoToProcessing(UIButton itemToCollect, Vector3 posToGo)
	{
		// Cancels idle and queue-check waits so the new order replaces them; these coroutines are
		// started by name, which is what lets StopCoroutine(string) end them.
		StopCoroutine("WaitForIdle");
		StopCoroutine("WaitAWhileWorkerToCheckQueue");
		StopCoroutine("WaitAWhileWizardToCheckQueue");
		
		this.buttonProcessItem = itemToCollect;
		
		if(this.buttonProcessItem != null)
		{
			// The arrival radius depends on the target, and the first matching test wins: a Troll
			// or Seller gets 20 even if its name also contains Bridge, and BlockBigGold gets 18.
			// With no target the previous radius is left unchanged.
			if(this.buttonProcessItem.name.Contains("Troll") || this.buttonProcessItem.tag.Contains("Seller"))
			{
				GetComponent<AIPathMod>().endReachedDistance = 20f;
			}
			else if(this.buttonProcessItem.name.Contains("StoneGold"))
			{
				GetComponent<AIPathMod>().endReachedDistance = 12f;
			}
			else if(this.buttonProcessItem.name.Contains("BigGold"))
			{
				GetComponent<AIPathMod>().endReachedDistance = 18f;
			}
			else if(this.buttonProcessItem.name.Contains("Bridge"))
			{
				GetComponent<AIPathMod>().endReachedDistance = 40f;
			}
			else if(this.buttonProcessItem.tag.Contains("Building"))
			{
				GetComponent<AIPathMod>().endReachedDistance = 50f;
			}
			else
			{
				GetComponent<AIPathMod>().endReachedDistance = 10f;
			}
		}
		
		// maxNearestNodeDistance belongs to the shared AstarPath instance, so this setting holds
		// for all characters until changed again. Workers and wizards search the wide radius only
		// for Poison, Building, Frozen and Spawn targets; other characters search wide except for
		// Spawn targets, which get minSearchedNode plus 10.
		if(this.gameObject.name.Contains("Worker") || this.gameObject.name.Contains("Wizard"))
		{
			if(this.buttonProcessItem != null &&
				(this.buttonProcessItem.tag.Contains("Poison") ||
					this.buttonProcessItem.tag.Contains("Building") ||
					this.buttonProcessItem.tag.Contains("Frozen") ||
					this.buttonProcessItem.tag.Contains("Spawn")))
			{
				AstarPath.active.maxNearestNodeDistance = AIChecker.Instance.maxSearchedNode;
			}
			else
			{
				AstarPath.active.maxNearestNodeDistance = AIChecker.Instance.minSearchedNode;
			}
		}
		else
		{
			AstarPath.active.maxNearestNodeDistance = this.buttonProcessItem != null && this.buttonProcessItem.name.Contains("Spawn") ?
				AIChecker.Instance.minSearchedNode + 10 :
				AIChecker.Instance.maxSearchedNode;
		}
		
		// Goblins start a run with teleporting off and their own click buttons live again, since
		// EnemyReturned and UserClickCharacter disable them.
		if(this.gameObject.name.Contains("Goblin"))
		{
			GetComponent<TeleportBehave>().isTriggerTeleport = false;
			foreach(UIButton clickButton in GetComponentsInChildren<UIButton>())
			{
				if(clickButton.name.Contains("Button"))
				{
					clickButton.controlIsEnabled = true;
					clickButton.GetComponent<BoxCollider>().enabled = true;
				}
			}
		}
		
		// An idling character is halted and its path search paused before the new request;
		// BeginRun sets canMove again once a path arrives.
		if(this.charStatus == CharStatus.Idle)
		{
			GetComponent<AIPathMod>().canMove = false;
			GetComponent<AIPathMod>().canSearch = false;
		}
		
		// Both path ends snap to the closest point on their nodes for job trips; return trips
		// change the end back to Original.
		GetComponent<Seeker>().startEndModifier.exactStartPoint = StartEndModifier.Exactness.ClosestOnNode;
		GetComponent<Seeker>().startEndModifier.exactEndPoint = StartEndModifier.Exactness.ClosestOnNode;
		
		if(this.buttonProcessItem != null)
		{
			// Goblins are set Working before the path is known. For BigGold the nearest node is
			// taken with NNConstraint.None, so an unwalkable node under the block can be chosen;
			// other goblin targets are pathed to the raw item position.
			if(this.gameObject.name.Contains("Goblin"))
			{
				this.charStatus = CharStatus.Working;
				if(this.buttonProcessItem.name.Contains("BigGold"))
				{
					Pathfinding.Node toWalkNode = AstarPath.active.GetNearest(this.buttonProcessItem.transform.position, Pathfinding.NNConstraint.None).node;
					if(toWalkNode != null)
					{
						Pathfinding.Int3 posToWalk = toWalkNode.position;
						
						GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
							new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f),
							this.BeginRun);
					}
				}
				else
				{
					GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(), this.buttonProcessItem.transform.position,
						this.BeginRun);
				}
			}
			else
			{
				// No override: the item's position is snapped to a node. Bridges, BigFood,
				// Buildings, Castles and BlockStone2 use the one-argument GetNearest, other items
				// the walkable Default constraint.
				if(posToGo == Vector3.zero)
				{
					Pathfinding.Node toWalkNode;
					if(this.buttonProcessItem.name.Contains("Bridge") ||
						this.buttonProcessItem.name.Contains("BigFood") ||
						this.buttonProcessItem.tag.Contains("Building") ||
						this.buttonProcessItem.name.Contains("Castle") ||
						this.buttonProcessItem.name.Contains("BlockStone2"))
					{
						toWalkNode = AstarPath.active.GetNearest(this.buttonProcessItem.transform.position).node;
					}
					else
					{
						toWalkNode = AstarPath.active.GetNearest(this.buttonProcessItem.transform.position, Pathfinding.NNConstraint.Default).node;
					}

					// Status becomes Working only when a node exists; otherwise no path is
					// requested and the status stays as it was.
					if(toWalkNode != null)
					{
						this.charStatus = CharStatus.Working;
						Pathfinding.Int3 posToWalk = toWalkNode.position;

						GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
							new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f),
							this.BeginRun);
					}
				}
				else
				{
					// An explicit posToGo replaces the item position as the destination while the
					// item stays the target.
					Pathfinding.Node toWalkNode = AstarPath.active.GetNearest(posToGo, Pathfinding.NNConstraint.Default).node;
					
					if(toWalkNode != null)
					{
						this.charStatus = CharStatus.Working;
						Pathfinding.Int3 posToWalk = toWalkNode.position;

						GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
							new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f),
							this.BeginRun);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returning to house.
	/// </summary>
	public void ReturningToHouse()
	{
		// Sends the character to the worker house checkpoint, with BeginReturning handling the
		// path; StoreAndDestroyResource and the seller trade use it so the worker carries its
		// goods home. The arrival radius is fixed at 8.
		this.charStatus = CharStatus.Returning;
		GetComponent<AIPathMod>().endReachedDistance = 8f;
		if(this.buttonProcessItem != null)
		{
			if(this.buttonProcessItem.tag.Contains("Building") ||
				this.buttonProcessItem.tag.Contains("Frozen") ||
				this.buttonProcessItem.tag.Contains("Spawn"))
			{
				AstarPath.active.maxNearestNodeDistance = AIChecker.Instance.maxSearchedNode;
			}
			else
			{
				AstarPath.active.maxNearestNodeDistance = AIChecker.Instance.maxSearchedNode;
			}
		}
		
		// The checkpoint is snapped to the nearest walkable node and converted from Int3
		// thousandths to world units.
		Pathfinding.Node travelNode = AstarPath.active.GetNearest(LevelEditor.Instance.workerHouseCheckPoint,
			Pathfinding.NNConstraint.Default).node;
		Pathfinding.Int3 posToWalk = travelNode.position;
		
		GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
			new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f),
			this.BeginReturning);
	}
	
	/// <summary>
	/// Return to a given spot: goblins and witches to their startPosition, wizards to their
	/// standing position, and characters that failed to find a path to startPosition. Wizards must
	/// arrive within 1 unit, others within 8.
	/// </summary>
	public void ReturningToHouse(Vector3 position)
	{
		this.charStatus = CharStatus.Returning;
		
		if(this.gameObject.name.Contains("Witch") || this.gameObject.name.Contains("Goblin"))
		{
			GetComponent<Seeker>().startEndModifier.exactEndPoint = StartEndModifier.Exactness.Original;
			if(this.gameObject.name.Contains("Goblin"))
			{
				// A returning goblin stops its stumble loop and clears enemyMarkThisTarget on its
				// target, so the target is no longer marked by this goblin.
				StopCoroutine("RandomGoblinRunEvent");
				if(this.buttonProcessItem != null)
					this.buttonProcessItem.GetComponent<ResourceDummy>().enemyMarkThisTarget = false;
			}
		}
		
		GetComponent<AIPathMod>().endReachedDistance = this.gameObject.name.Contains("Wizard") ? 1f : 8f;
		if(this.buttonProcessItem != null)
		{
			if(this.buttonProcessItem.tag.Contains("Building") ||
				this.buttonProcessItem.tag.Contains("Frozen") ||
					this.buttonProcessItem.tag.Contains("Spawn"))
			{
				AstarPath.active.maxNearestNodeDistance = AIChecker.Instance.maxSearchedNode;
			}
		}
		else
		{
			AstarPath.active.maxNearestNodeDistance = AIChecker.Instance.maxSearchedNode;
		}
		
		Pathfinding.Node travelNode = AstarPath.active.GetNearest(position,
			Pathfinding.NNConstraint.Default).node;
		Pathfinding.Int3 posToWalk = travelNode.position;
		
		GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
			new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f),
			this.BeginReturning);
	}
	
	/// <summary>
	/// Callback for job trips. For non-wizards it first rejects routes whose last node ends too far
	/// from the target: beyond minDistanceToWalk for ordinary items (boats exempt) or
	/// minDistanceToWalkForBuilding for Buildings (airships exempt); Spawn targets are not checked.
	/// Clearing p.path makes the rest treat the trip as unreachable.
	/// </summary>
	private void BeginRun(Pathfinding.Path p)
	{
		if (p.path.Count > 0 && !this.gameObject.name.Contains("Wizard"))
		{
			// World position of the path's final node, converted from Int3 thousandths.
			Vector3 vPos = new Vector3((float)p.path[p.path.Count - 1].position.x/1000f, (float)p.path[p.path.Count - 1].position.y/1000f,
				(float)p.path[p.path.Count - 1].position.z/1000f);
			
			if(this.buttonProcessItem != null && this.buttonProcessItem.tag != "Building" && this.buttonProcessItem.tag != "Spawn")
			{
				if (!this.buttonProcessItem.name.Contains("Boat") &&
					Vector3.Distance(this.buttonProcessItem.transform.position, vPos) > AIChecker.Instance.minDistanceToWalk)
				{
					p.path.Clear();
				}
			}
			else if (this.buttonProcessItem != null && this.buttonProcessItem.tag == "Building" &&
				!this.buttonProcessItem.name.Contains("AirShip") &&
				Vector3.Distance(this.buttonProcessItem.transform.position, vPos) > AIChecker.Instance.minDistanceToWalkForBuilding)
			{
				p.path.Clear();
			}
		}
		
		if (p.path.Count > 0)
		{
			// Reset so the next idle period starts with a wander from wherever the job ends.
			lastIdlePos = Vector3.zero;
			if(!this.gameObject.tag.Contains("Enemy") && this.buttonProcessItem != null)
			{
				// Greys out the target button while a non-enemy heads to it; places such as
				// UserClickCharacter, UpdatePath and DisablePoison set it back to NORMAL.
				this.buttonProcessItem.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			GetComponent<AIPathMod>().canMove = true;
			GetComponent<AIPathMod>().speed = this.gameObject.tag.Contains("Enemy") ? this.enemyDefaultSpeed : this.defaultSpeed;
			foreach (MeshRenderer tool in this.tool)
			{
				tool.enabled = false;
			}
			
			foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
			{
				toolSkinned.enabled = false;
			}
			
			if (this.gameObject.name == "Worker")
			{
				// The stored path is what BeginReturning later reverses for the walk home; a
				// teleport exit sets dontStorePath to skip storing once.
				if(!dontStorePath)
				{
					previousPath = p;
				}
				dontStorePath = false;
				
				GetComponentInChildren<ParticleEmitter>().emit = true;
				GetComponentInChildren<Animation>().Play("lari");
				
				if(this.buttonProcessItem != null)
				{
					btnProcessItemPos = this.buttonProcessItem.transform.position;
				}
				
				// Random.Range(0, 2) on integers yields 0 or 1, so the step sound plays on about
				// half of the runs.
				if(UnityEngine.Random.Range(0, 2) == 1)
				{
					AudioMaxi.PlaySFX("workerstep");
				}
			}
			else if (this.gameObject.name == "Goblin")
			{
				GetComponentInChildren<ParticleEmitter>().emit = true;
				GetComponentInChildren<Animation>().Play("lari");
				AudioMaxi.PlaySFX("spawnGoblin");
				// EnemyReturned hid the goblin's skin, shadow and buttons at home, so they are
				// shown again for each raid.
				this.characterSkin.enabled = true;
				this.charShadow.Hide(false);
				foreach(UIButton button in GetComponentsInChildren<UIButton>())
				{
					if(button.name.Contains("Button"))
					{
						button.GetComponent<BoxCollider>().enabled = true;
						button.controlIsEnabled = true;
					}
				}
				// Starts the repeating stumble event, which StopCoroutine("RandomGoblinRunEvent")
				// in ReturningToHouse, EnterProcessingStatus and UserClickCharacter ends.
				this.CallRandomGoblinRunEventAgain();
				
				// In the level 4 tutorial the goblin's buttons stay off until WaitAWhileToShowTuto
				// turns them on 1.5 s later and shows the tutorial.
				if(GlobalDefines.Instance.NowLevel == 4 && UserInterface.Instance.idxTuto == 0)
				{
					foreach(UIButton button in GetComponentsInChildren<UIButton>())
					{
						if(button.name.Contains("Button"))
						{
							button.GetComponent<BoxCollider>().enabled = false;
							button.controlIsEnabled = false;
						}
					}
					StartCoroutine(WaitAWhileToShowTuto());
				}
			}
			else if (this.gameObject.name == "Wizard")
			{
				GetComponent<AIPathMod>().speed = (this.defaultSpeed - 80f);
				GetComponentInChildren<Animation>().Play("terbang");
				
				if(this.buttonProcessItem != null)
				{
					btnProcessItemPos = this.buttonProcessItem.transform.position;
				}
			}
		}
		else
		{
			// Unreachable target. Goblins and witches go idle in place; a worker heads home unless
			// helping, and if the shared queue is empty every Queue marker in the scene is
			// cleared: its parent button is reset, non-Direct items are handed back through
			// RestoreItem, and the marker is destroyed.
			if(this.gameObject.name.Contains("Goblin"))
			{
				this.charStatus = CharStatus.Idle;
			}
			else if(this.gameObject.name.Contains("Witch"))
			{
				this.charStatus = CharStatus.Idle;
			}
			else if (this.gameObject.name == "Worker")
			{
				if(!isHelping)
					GoBackToHouse();
				
				if(LevelEditor.Instance.queueItem.Count < 1)
				{
					GameObject[] queueItems = GameObject.FindGameObjectsWithTag("Queue");
					
					foreach(GameObject queueItem in queueItems)
					{
						queueItem.transform.parent.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
						
						if(!queueItem.transform.parent.name.Contains("Direct"))
						{
							UserInterface.Instance.RestoreItem(queueItem.transform.parent.GetComponent<BlockBehaviour>(),
								GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(
									queueItem.transform.parent.transform.position)*2f);
						}
						
						Destroy(queueItem.gameObject);
					}
				}
			}
		}
	}
	
	private IEnumerator WaitAWhileToShowTuto()
	{
		yield return new WaitForSeconds(1.5f);
		
		foreach(UIButton button in GetComponentsInChildren<UIButton>())
		{
			if(button.name.Contains("Button"))
			{
				button.GetComponent<BoxCollider>().enabled = true;
				button.controlIsEnabled = true;
			}
		}

		UserInterface.Instance.ShowTutorial(1, new Vector3(0, 0, 0), new Vector3(-420, 0, 0), new Vector3(250, -400, 0), new Vector3(1424, 768, 0));
	}
	
	/// <summary>
	/// Every 3 or 4 seconds (integer Random.Range excludes the maximum) the goblin stops for 1 s:
	/// outbound it either falls with a sound or stands, while returning it falls. It then runs on
	/// and restarts itself by name so StopCoroutine(string) can end the loop.
	/// </summary>
	private IEnumerator RandomGoblinRunEvent()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(3, 5));
		
		if(this.charStatus != CharStatus.Returning)
		{
			int randomAnim = UnityEngine.Random.Range(0, 2);
			
			GetComponent<AIPathMod>().canMove = false;
			if(randomAnim == 0)
			{
				GetComponentInChildren<Animation>().Play("jatuh");
				animationSfx.Play("SlippedGoblinAnim");
				yield return new WaitForSeconds(1f);
			}
			else
			{
				GetComponentInChildren<Animation>().Play("diam");
				yield return new WaitForSeconds(1f);
			}
		}
		else
		{
			GetComponentInChildren<Animation>().Play("jatuh");
			yield return new WaitForSeconds(1f);
		}
		
		GetComponent<AIPathMod>().canMove = true;
		GetComponentInChildren<Animation>().Play("lari");
		this.CallRandomGoblinRunEventAgain();
	}
	
	private void CallRandomGoblinRunEventAgain()
	{
		StartCoroutine("RandomGoblinRunEvent");
	}
	
	/// <summary>
	/// Callback for return trips. Workers replace the new path with the stored outbound one when
	/// there is one, reversing that list in place, and let CheckIfWorkerTrapped decide after a
	/// reachability probe whether to walk. Other characters walk with the karung mesh showing,
	/// unless they are enemies hit by the player.
	/// </summary>
	private void BeginReturning(Pathfinding.Path p)
	{
		if(this.gameObject.name.Contains("Worker"))
		{
			if(previousPath != null)
			{
				p = previousPath;
				p.path.Reverse();
			}
			
			StartCoroutine(CheckIfWorkerTrapped(p));
		}
		else
		{
			if (p.path.Count > 0)
			{
				if(this.gameObject.name != "Wizard")
				{
					GetComponentInChildren<ParticleEmitter>().emit = true;
				}
				GetComponent<AIPathMod>().canMove = true;
				GetComponent<AIPathMod>().speed = this.defaultSpeed;
				foreach (MeshRenderer tool in this.tool)
				{
					tool.enabled = false;
				}
				
				foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
				{
					toolSkinned.enabled = toolSkinned.name.Contains("karung");
				}
				
				// An enemy the player clicked returns empty-handed, so every carried mesh is
				// hidden again.
				if(this.gameObject.tag.Contains("Enemy") && userClicked)
				{
					foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
					{
						toolSkinned.enabled = false;
					}
				}
				
				if (this.gameObject.name == "Worker")
				{
					GetComponentInChildren<Animation>().Play(
						!isGoingHome ? "lari_karung" : "lari"
					);
					AudioMaxi.PlaySFX("get_resource1");
				}
				else if (this.gameObject.name == "Wizard")
				{
					GetComponent<AIPathMod>().speed = (this.defaultSpeed - 80f);
					GetComponentInChildren<Animation>().Play("terbang");
				}
				else if (this.gameObject.name == "Goblin")
				{
					// A clicked goblin runs home empty at enemyDefaultSpeed (100); otherwise it
					// shows its first skinned tool and runs at the slower
					// enemyReturningDefaultSpeed (80). The flag is consumed here.
					if(userClicked)
					{
						GetComponentInChildren<Animation>().Play("lari");
						GetComponent<AIPathMod>().speed = this.enemyDefaultSpeed;
					}
					else
					{
						this.toolSkinned[0].enabled = true;
						GetComponentInChildren<Animation>().Play("lari_barang");
						GetComponent<AIPathMod>().speed = this.enemyReturningDefaultSpeed;
					}
					
					userClicked = false;
				}
			}
			else
			{
				// A goblin with no route retries toward startPosition flagged as clicked, so the
				// retry runs empty-handed; other characters are trapped as in BeginBack.
				if(this.gameObject.name.Contains("Goblin"))
				{
					UnityEngine.Debug.Log("Returning Fail To " + this.startPosition);
					userClicked = true;
					ReturningToHouse(startPosition);
				}
				else if(teleportSequence == 0)
				{
					SetCharacterTrapped();
					
					if(!isHelping)
						ReturningToHouse(startPosition);
				}
			}
		}
	}
	
	public void FleeFromTeleport()
	{
		// A ConstantPath collects the nodes reachable from the feet position within a cost of
		// 250000; BeginFlee receives the result.
		Pathfinding.ConstantPath fleeFromPath = Pathfinding.ConstantPath.Construct(gameObject.GetComponent<AIPathMod>().GetFeetPosition(), 250000);
		
		// Lets us specify a callback to use when the Path has been calculated
		GetComponent<Seeker>().StartPath(fleeFromPath, this.BeginFlee);
	}
	
	public void FleeFromTeleportEnd(Vector3 avoid)
	{
		// A FleePath moves away from avoid, with 200000 as its search length; BeginFlee receives
		// the result.
		Pathfinding.FleePath fleeFromPath = Pathfinding.FleePath.Construct(GetComponent<AIPathMod>().GetFeetPosition(),
			avoid, 200000, null);
		
		GetComponent<Seeker>().StartPath(fleeFromPath, this.BeginFlee);
	}
	
	/// <summary>
	/// Starts moving along a flee result with tools hidden; only workers switch to the lari clip
	/// and dust emitter. A failed flee leaves the character where it is.
	/// </summary>
	private void BeginFlee(Pathfinding.Path p)
	{
		if (p.path.Count > 0)
		{
			GetComponent<AIPathMod>().canMove = true;
			GetComponent<AIPathMod>().speed = this.gameObject.tag.Contains("Enemy") ? this.enemyDefaultSpeed : this.defaultSpeed;
			foreach (MeshRenderer tool in this.tool)
			{
				tool.enabled = false;
			}
			
			foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
			{
				toolSkinned.enabled = false;
			}
			
			if (this.gameObject.name == "Worker")
			{
				GetComponentInChildren<ParticleEmitter>().emit = true;
				GetComponentInChildren<Animation>().Play("lari");
			}
		}
	}
	
	/// <summary>
	/// Marks the character trapped and recounts GlobalDefines.HaveWorker from the worker list. The
	/// status is set first, so this character is already excluded: with three workers of which this
	/// is the second trapped, the count becomes 1. teleportSequence 100 then makes Update wait for
	/// teleport mode.
	/// </summary>
	public void SetCharacterTrapped()
	{
		charStatus = CharStatus.Trapped;
		
		foreach (MeshRenderer tool in this.tool)
		{
			tool.enabled = false;
		}
		
		GlobalDefines.Instance.HaveWorker = 0;
		
		foreach(CharacterBehavior workerAvail in LevelEditor.Instance.worker)
		{
			if(workerAvail.charStatus != CharStatus.Trapped)
			{
				GlobalDefines.Instance.HaveWorker += 1;
			}
		}
		
		foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
		{
			toolSkinned.enabled = false;
		}
		
		if(!this.gameObject.name.Contains("Wizard"))
			GetComponentInChildren<ParticleEmitter>().emit = false;
		
		// Trapped picks a clip and starts the timer that later restarts Update's state 300.
		this.Trapped();
		teleportSequence = 100;
	}
	
	/// <summary>
	/// Fairies, trolls and sellers just play idle. Others alternate two walks: with lastIdlePos
	/// zero, a ConstantPath gathers nodes within a cost of 500000 from the feet as a wander;
	/// otherwise the character paths back to lastIdlePos. CheckPathIdle flips lastIdlePos after
	/// each success.
	/// </summary>
	private void IdleCheckPath()
	{
		if(this.gameObject.name.Contains("Fairy") || this.gameObject.name.Contains("Troll") || this.gameObject.name.Contains("Seller"))
		{
			GetComponentInChildren<Animation>().Play("idle");
		}
		else
		{
			GetComponent<Seeker>().startEndModifier.exactStartPoint = StartEndModifier.Exactness.Original;

			if(lastIdlePos == Vector3.zero)
			{
				Pathfinding.ConstantPath idlePath = Pathfinding.ConstantPath.Construct(GetComponent<AIPathMod>().GetFeetPosition(), 500000);
				GetComponent<Seeker>().StartPath(idlePath, this.CheckPathIdle);
			}
			else
			{
				GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(), lastIdlePos, this.CheckPathIdle);
			}
		}
	}
	#endregion
	
	#region Public Functions
	/// <summary>
	/// Plays a trapped or normal teleport sound, spins the character 720 degrees around z and
	/// scales it to 1 over 1 s, then continues in WaitRotationTeleportStart with the target
	/// position captured now.
	/// </summary>
	public void Teleport(GameObject objGO)
	{
		isTeleporting = true;
		AudioMaxi.PlaySFX((charStatus == CharStatus.Trapped) ? "teleport1" : "teleport2");
		
		AnimateRotationEuler.Do(this.gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0, 0, 0), new Vector3(0, 0, 720f),
			new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0f);
		AnimateScale.Do(this.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1, 1, 1),
			new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0f);
		
		StartCoroutine(WaitRotationTeleportStart(objGO, btnProcessItemPos));
	}
	#endregion
	
	#region Coroutines
	/// <summary>
	/// Marks the teleport as running, sets LevelEditor.teleportSequence to 200 and clears
	/// btnProcessItemPos, whose copy arrives as a parameter. After 1 s the character moves to the
	/// first Teleport-tagged object that is not the entry one, spins back and scales up to 4; with
	/// no other teleporter nothing further happens.
	/// </summary>
	private IEnumerator WaitRotationTeleportStart(GameObject objGO, Vector3 buttonProcessItemTempPos)
	{
		if(this.gameObject.name.Contains("Worker"))
		{
			GetComponentInChildren<Animation>().Play("diam1");
		}
		
		isStillTeleporting = true;
		LevelEditor.Instance.teleportSequence = 200;
		btnProcessItemPos = Vector3.zero;
		
		yield return new WaitForSeconds(1f);
		
		foreach(GameObject tp in GameObject.FindGameObjectsWithTag("Teleport"))
		{
			if(tp != objGO)
			{
				GetComponent<AIPathMod>().canMove = false;
				transform.position = tp.transform.position;
				AnimateRotationEuler.Do(this.gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0, 0, 720f), new Vector3(0, 0, 0),
					new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0f);
				AnimateScale.Do(this.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(4, 4, 4),
					new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0f);
				
				StartCoroutine(WaitRotationTeleportEnd(tp, buttonProcessItemTempPos));
				break;
			}
		}
		
	}
	
	/// <summary>
	/// After 1 s, drops the stored route so the worker will not reverse a path from the entry side,
	/// and resumes by status: a trapped character runs to its saved target (or the house checkpoint
	/// when the saved value is Vector3.zero) through BeginRun, a returning one heads home through
	/// BeginReturning, any other through BeginBack. 0.5 s later TeleportBehave is told of success.
	/// </summary>
	private IEnumerator WaitRotationTeleportEnd(GameObject obj, Vector3 buttonProcessItemTempPos)
	{
		yield return new WaitForSeconds(1f);
		
		previousPath = null;
		dontStorePath = true;
		
		if(this.charStatus == CharStatus.Trapped)
		{
			GetComponent<Seeker>().StartPath(
				buttonProcessItemTempPos == Vector3.zero ?
					GetComponent<Seeker>().GetNewPath(obj.transform.position, LevelEditor.Instance.workerHouseCheckPoint) :
					GetComponent<Seeker>().GetNewPath(obj.transform.position, buttonProcessItemTempPos),
				this.BeginRun);
		}
		else if(this.charStatus == CharStatus.Returning)
		{
			GetComponent<Seeker>().StartPath(
				GetComponent<Seeker>().GetNewPath(obj.transform.position, LevelEditor.Instance.workerHouseCheckPoint),
				this.BeginReturning);
		}
		else
		{
			GetComponent<Seeker>().StartPath(
				GetComponent<Seeker>().GetNewPath(obj.transform.position, LevelEditor.Instance.workerHouseCheckPoint),
				this.BeginBack);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		GetComponent<TeleportBehave>().TeleportSuccess();
		isStillTeleporting = false;
	}
	
	/// <summary>
	/// Plays a random trapped clip and schedules a reset of sequence to 0: the 3 to 6 s wait with
	/// diam1 or the 21 s wait with diam2 for workers; wizards play win either way. Because
	/// charStatus stays Trapped, the reset sends Update back to state 300, which calls Trapped
	/// again, so the clips keep cycling until the character is freed.
	/// </summary>
	private void Trapped()
	{
		int randomAnim = (UnityEngine.Random.Range(0, 2) == 1 ? -1 : 1);
		
		if(this.gameObject.name.Contains("Worker"))
		{
			if(randomAnim == -1)
			{
				GetComponentInChildren<Animation>().Play("diam1");
				StartCoroutine("WaitForTrapIdle1");
			}
			else
			{
				GetComponentInChildren<Animation>().Play("diam2");
				StartCoroutine("WaitForTrapIdle2");
			}
		}
		else if(this.gameObject.name.Contains("Wizard"))
		{
			if(randomAnim == -1)
			{
				GetComponentInChildren<Animation>().Play("win");
				StartCoroutine("WaitForTrapIdle1");
			}
			else
			{
				GetComponentInChildren<Animation>().Play("win");
				StartCoroutine("WaitForTrapIdle2");
			}
		}
		
		transform.eulerAngles = new Vector3(0f, -135f, 0f);
	}
	
	/// <summary>
	/// Frees a trapped character. On level 1 it is only marked Returning; elsewhere it is sent
	/// toward the house checkpoint through GoToProcessing(Vector3). The trap timers are stopped,
	/// both availability counters are rebuilt from the worker and wizard lists, and sequence 0 lets
	/// Update choose the next idle state.
	/// </summary>
	public void SwitchFromTrappedToIdle()
	{
		if(GlobalDefines.Instance.NowLevel == 1)
		{
			charStatus = CharStatus.Returning;
		}
		else
		{
			charStatus = CharStatus.FleeToIdle;
			GoToProcessing(LevelEditor.Instance.workerHouseCheckPoint);
		}
		
		if(this.gameObject.name.Contains("Wizard"))
		{
			isWizardReleaseFromTrap = true;
		}
		
		StopCoroutine("WaitForTrapIdle1");
		StopCoroutine("WaitForTrapIdle2");
		GlobalDefines.Instance.HaveWorker = 0;
		GlobalDefines.Instance.HaveWizard = 0;
		
		foreach(CharacterBehavior workerAvail in LevelEditor.Instance.worker)
		{
			if(workerAvail.charStatus != CharStatus.Trapped)
			{
				GlobalDefines.Instance.HaveWorker += 1;
			}
		}
		
		foreach(CharacterBehavior wizardAvail in LevelEditor.Instance.wizard)
		{
			if(wizardAvail.charStatus != CharStatus.Trapped)
			{
				GlobalDefines.Instance.HaveWizard += 1;
			}
		}
		
		sequence = 0;
	}
	
	/// <summary>
	/// Settles a character after it arrives, hiding tools and clearing the going-home flag. A
	/// wizard that was Returning becomes Idle and checks for new work a second later; a wizard
	/// already Idle has reached its standing spot and snaps to it, or, just freed from a trap,
	/// adopts its current position as the new spot. On a won level every worker and wizard is posed
	/// 0.2 s later.
	/// </summary>
	public void IdleStop()
	{
		if(animationSfx) animationSfx.Stop();
		isGoingHome = false;
		
		sequence = 400;
		foreach (MeshRenderer tool in this.tool)
		{
			tool.enabled = false;
		}
		
		foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
		{
			toolSkinned.enabled = false;
		}
		
		if(this.gameObject.name == "Wizard")
		{
			if(charStatus == CharStatus.Returning)
			{
				GetComponent<AIPathMod>().canMove = false;
				LevelEditor.Instance.wizardSequence = 0;
				this.charStatus = CharStatus.Idle;
				GetComponentInChildren<Animation>().Play("idle");
				
				StartCoroutine("WaitAWhileWizardToCheckQueue");
			}
			else if(charStatus == CharStatus.Idle)
			{
				if(!isWizardReleaseFromTrap)
				{
					transform.position = LevelEditor.Instance.wizardStandingPos;
				}
				else
				{
					LevelEditor.Instance.wizardStandingPos = transform.position;
				}
				
				isWizardReleaseFromTrap = false;
				
				GetComponent<AIPathMod>().canMove = false;
				GetComponentInChildren<Animation>().Play("idle");
				LevelEditor.Instance.wizardSequence = 0;
				GetComponent<TeleportBehave>().countTeleport = 0;
				
				StartCoroutine("WaitAWhileToChangeRotation");
			}
		}
		else if(this.gameObject.name == "Goblin")
		{
			GetComponentInChildren<Animation>().Play("steal_food");
		}
		else
		{
			GetComponentInChildren<ParticleEmitter>().emit = false;
			GetComponentInChildren<Animation>().Play("diam1");
		}
		
		if(UserInterface.Instance.isWin == true)
		{
			StartCoroutine(WaitAWhileToWin());
		}
		
		// sequence 0 lets Update restart its idle cycle from the current charStatus next frame.
		sequence = 0;
	}
	
	/// <summary>
	/// Runs 1 s after a wizard settles; if LevelEditor.wizardSequence is still 0 the wizard walks
	/// back to wizardStandingPos.
	/// </summary>
	private IEnumerator WaitAWhileWizardToCheckQueue()
	{
		yield return new WaitForSeconds(1);
		
		if(LevelEditor.Instance.wizardSequence == 0)
			ReturningToHouse(LevelEditor.Instance.wizardStandingPos);
	}
	
	/// <summary>
	/// Runs 1 s after GoBackToHouse; a new GoToProcessing order within that second stops it by
	/// name. It then walks the worker, empty-handed, to the house checkpoint.
	/// </summary>
	private IEnumerator WaitAWhileWorkerToCheckQueue()
	{
		yield return new WaitForSeconds(1);
		
		isGoingHome = true;
		GoToProcessing(LevelEditor.Instance.workerHouseCheckPoint);
	}
	
	/// <summary>
	/// Ends a job without cargo: status Idle and tools hidden, then a worker waits in place for the
	/// delayed walk home and a wizard goes through the same 1 s check as IdleStop.
	/// </summary>
	public void GoBackToHouse()
	{
		charStatus = CharStatus.Idle;
		if(animationSfx) animationSfx.Stop();
		
		sequence = 400;
		foreach (MeshRenderer tool in this.tool)
		{
			tool.enabled = false;
		}
		
		foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
		{
			toolSkinned.enabled = false;
		}
		
		if(this.gameObject.name.Contains("Worker"))
		{
			GetComponentInChildren<ParticleEmitter>().emit = false;
			GetComponentInChildren<Animation>().Play("diam1");
			StartCoroutine("WaitAWhileWorkerToCheckQueue");
		}
		else if(this.gameObject.name.Contains("Wizard"))
		{
			GetComponent<AIPathMod>().canMove = false;
			LevelEditor.Instance.wizardSequence = 0;
			this.charStatus = CharStatus.Idle;
			GetComponentInChildren<Animation>().Play("idle");
			
			StartCoroutine("WaitAWhileWizardToCheckQueue");
		}
	}
	
	/// <summary>
	/// Stops every worker and wizard, plays win and turns them all to -135 degrees yaw.
	/// </summary>
	private IEnumerator WaitAWhileToWin()
	{
		yield return new WaitForSeconds(0.2f);
		
		foreach(CharacterBehavior worker in LevelEditor.Instance.worker)
		{
			worker.GetComponent<AIPathMod>().canMove = false;
			worker.GetComponentInChildren<Animation>().Play("win");
			worker.transform.eulerAngles = new Vector3(0f, -135f, 0f);
		}
		
		foreach(CharacterBehavior wizard in LevelEditor.Instance.wizard)
		{
			wizard.GetComponent<AIPathMod>().canMove = false;
			wizard.GetComponentInChildren<Animation>().Play("win");
			wizard.transform.eulerAngles = new Vector3(0f, -135f, 0f);
		}
	}
	
	private IEnumerator CheckIfWorkerTrapped()
	{
		StartCoroutine(CheckIfWorkerTrapped(null));

		Pathfinding.Path pathCheck = this.TestGoToProcessing(LevelEditor.Instance.workerHouseCheckPoint);
		yield return new WaitForSeconds(0.1f);

		if(pathCheck.path.Count < 1 && teleportSequence == 0)
		{
			SetCharacterTrapped();
		}
	}
	
	/// <summary>
	/// Probes for a route to the house checkpoint and reads it 0.1 s later; no route traps the
	/// worker unless already trapped. With a route and a non-empty path p the worker starts home,
	/// carrying the karung sack unless isGoingHome; an empty p traps the worker. A null p only runs
	/// the probe.
	/// </summary>
	private IEnumerator CheckIfWorkerTrapped(Pathfinding.Path p)
	{
		Pathfinding.Path pathCheck = this.TestGoToProcessing(LevelEditor.Instance.workerHouseCheckPoint);
		yield return new WaitForSeconds(0.1f);

		if(pathCheck.path.Count < 1 && teleportSequence == 0)
		{
			SetCharacterTrapped();
		}
		
		if (p != null)
		{
			if(p.path.Count > 0 && pathCheck.path.Count > 0)
			{
				GetComponentInChildren<ParticleEmitter>().emit = true;
				GetComponent<AIPathMod>().canMove = true;
				GetComponent<AIPathMod>().speed = this.defaultSpeed;
				foreach (MeshRenderer tool in this.tool)
				{
					tool.enabled = false;
				}
				
				if(isGoingHome)
				{
					foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
					{
						toolSkinned.enabled = false;
					}
					
					GetComponentInChildren<Animation>().Play("lari");
				}
				else
				{
					foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
					{
						toolSkinned.enabled = toolSkinned.name.Contains("karung");
					}
					
					GetComponentInChildren<Animation>().Play("lari_karung");
				}
				
				AudioMaxi.PlaySFX("get_resource1");
			}
			else
			{
				if(teleportSequence == 0)
				{
					SetCharacterTrapped();
				}
			}
		}
	}
	
	private IEnumerator WaitAWhileToChangeRotation()
	{
		// Applied after 0.1 s so the standing wizard ends facing -135 degrees yaw.
		yield return new WaitForSeconds(0.1f);
		transform.eulerAngles = new Vector3(0f, -135f, 0f);
	}
	
	/// <summary>
	/// Settles a troll at the end of its walk. On level 7 after feeding, its TrollButton children
	/// are clickable again. The first Collider child goes back to the Block layer, which
	/// GoToPosition had swapped to Character, and trollStatus advances from Feed to Clear or is
	/// emptied otherwise. The troll turns to 225 degrees yaw 0.3 s later.
	/// </summary>
	public void TrollIdleStop()
	{
		if(GlobalDefines.Instance.NowLevel == 7 && LevelEditor.Instance.trollStatus.Contains("Feed"))
		{
			foreach(UIButton obj in GetComponentsInChildren<UIButton>())
			{
				if(obj.name.Contains("TrollButton"))
				{
					obj.controlIsEnabled = true;
				}
			}
		}
		
		foreach(Transform colliderTransform in GetComponentsInChildren<Transform>())
		{
			if (colliderTransform.name.Contains("Collider"))
			{
				colliderTransform.gameObject.layer = LayerMask.NameToLayer("Block");
				break;
			}
		}
		
		StopCoroutine("PlayTrollStepSound");
		GetComponent<AIPathMod>().canMove = false;
		LevelEditor.Instance.trollStatus = LevelEditor.Instance.trollStatus.Contains("Feed") ? "Clear" : string.Empty;
		GetComponentInChildren<Animation>().Play("idle");
		
		StartCoroutine("WaitAWhileToRotateTroll");
		
		sequence = 0;
	}
	
	private IEnumerator WaitAWhileToRotateTroll()
	{
		yield return new WaitForSeconds(0.3f);
		
		AnimateRotation.Do(this.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(0, 225f, 0),
			new EZAnimation.Interpolator(EZAnimation.linear), 0.2f, 0f);
	}
	
	/// <summary>
	/// Resets an enemy that reached home: clears the stolen name, goes Idle, stops moving and
	/// searching, and resets its first Button child. Goblins and witches become invisible and
	/// unclickable until the next raid, and a goblin also hides its carried item.
	/// </summary>
	public void EnemyReturned()
	{
		stolenResourcesName = string.Empty;
		
		charStatus = CharStatus.Idle;
		GetComponentInChildren<Animation>().Stop();
		GetComponent<AIPathMod>().canMove = false;
		GetComponent<AIPathMod>().canSearch = false;
		
		foreach(UIButton button in GetComponentsInChildren<UIButton>())
		{
			if(button.name.Contains("Button"))
			{
				button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				break;
			}
		}
		
		sequence = 0;
		
		if(this.gameObject.name.Contains("Goblin") || this.gameObject.name.Contains("Witch"))
		{
			this.charShadow.Hide(true);
			this.characterSkin.enabled = false;
			foreach(UIButton button in GetComponentsInChildren<UIButton>())
			{
				if(button.name.Contains("Button"))
				{
					button.GetComponent<BoxCollider>().enabled = false;
					button.controlIsEnabled = false;
				}
			}
			
			if(!this.gameObject.name.Contains("Witch"))
			{
				this.toolSkinned[0].enabled = false;
			}
		}
		
		// Extra hiding by target kind: a goblin whose target was not a Building or Frozen object
		// also stops its dust emitter, and a witch hides its skin for Building and Frozen targets.
		if(this.buttonProcessItem != null)
		{
			if(this.buttonProcessItem.tag != "Building" && this.buttonProcessItem.tag != "Frozen")
			{
				if(this.gameObject.name.Contains("Goblin"))
				{
					this.characterSkin.enabled = false;
					GetComponentInChildren<ParticleEmitter>().emit = false;
				}
			}
			else if(this.gameObject.name.Contains("Witch"))
			{
				this.characterSkin.enabled = false;
			}
		}
	}
	
	private IEnumerator WaitForTrapIdle1()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(3, 7));
		sequence = 0;
	}
	
	private IEnumerator WaitForTrapIdle2()
	{
		yield return new WaitForSeconds(21f);
		sequence = 0;
	}
	
	/// <summary>
	/// On success the wander toggle flips: after a wander starts, lastIdlePos becomes the feet
	/// position; after a return it is cleared. Example: standing at A with lastIdlePos zero, the
	/// wander from A stores A, the next idle walk leads back to A and clears it. The walk speed is
	/// random between 8 and 9.
	/// </summary>
	private void CheckPathIdle(Pathfinding.Path p)
	{
		
		if (p.path.Count > 0)
		{
			lastIdlePos = (lastIdlePos == Vector3.zero ? GetComponent<AIPathMod>().GetFeetPosition() : Vector3.zero);
			GetComponent<AIPathMod>().canMove = true;
			GetComponent<AIPathMod>().speed = UnityEngine.Random.Range(this.minDefaultIdleSpeed, this.maxDefaultIdleSpeed);
			foreach (MeshRenderer tool in this.tool)
			{
				tool.enabled = false;
			}
			
			foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
			{
				toolSkinned.enabled = false;
			}
			
			if (this.gameObject.name == "Wizard")
			{
				GetComponentInChildren<Animation>().Play("terbang");
			}
			else if (this.gameObject.name == "Goblin")
			{
				GetComponentInChildren<Animation>().Play("walk");
			}
			else
			{
				GetComponentInChildren<Animation>().Play("jalan");
			}
		}
		else
		{
			// A failed idle path resets sequence to 0, so Update tries again from state 100.
			sequence = 0;
		}
	}
	
	/// <summary>
	/// Sparkle loop every 0.2 s, restarted by name so StopCoroutine("SpawnParticleWood") ends it
	/// when a job finishes.
	/// </summary>
	private IEnumerator SpawnParticleWood()
	{
		yield return new WaitForSeconds(0.2f);
		AnimationEffect.SpawnSparkleWood(this.gameObject);
		this.CallSpawnParticleWoodAgain();
	}
	
	private void CallSpawnParticleWoodAgain()
	{
		StartCoroutine("SpawnParticleWood");
	}
	
	/// <summary>
	/// Same loop for stone sparkles, ended by StopCoroutine("SpawnParticleStone").
	/// </summary>
	private IEnumerator SpawnParticleStone()
	{
		yield return new WaitForSeconds(0.2f);
		AnimationEffect.SpawnSparkleStone(this.gameObject);
		this.CallSpawnParticleStoneAgain();
	}
	
	private void CallSpawnParticleStoneAgain()
	{
		StartCoroutine("SpawnParticleStone");
	}
	
	/// <summary>
	/// Runs when a character reaches its target. It removes the target's first Queue marker, then
	/// either leaves the level on a win or starts the job that fits the character and target: timed
	/// work through processSequence, group work through processBuildingSequence, trades, wizard
	/// cures or goblin thefts.
	/// </summary>
	public void EnterProcessingStatus()
	{
		if(this.buttonProcessItem != null)
		{
			queueObject = buttonProcessItem.gameObject.GetComponentsInChildren<UIButton>();
			
			foreach(UIButton obj in queueObject)
			{
				if(obj.name.Contains("Queue"))
				{
					// A goblin that reaches a queued BlockBigGold hands the queued item back
					// through RestoreItem before the marker goes.
					if(this.gameObject.name.Contains("Goblin") && this.buttonProcessItem.name.Contains("BlockBigGold"))
					{
						UserInterface.Instance.RestoreItem(this.buttonProcessItem.GetComponent<BlockBehaviour>(),
							GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(
								this.buttonProcessItem.transform.position)*2f);
					}
					
					Destroy(obj.gameObject);
					break;
				}
			}
		}
		
		// On a won level a worker or wizard removes itself from its list at once and the character
		// is destroyed 0.2 s later; the arrival that empties both lists triggers WinAnimation.
		if(UserInterface.Instance.isWin == true)
		{
			Destroy(this.gameObject, 0.2f);
			GetComponent<AIPathMod>().canMove = false;
			if(this.gameObject.name.Contains("Worker"))
			{
				GetComponentInChildren<Animation>().Play("diam1");
				LevelEditor.Instance.worker.Remove(this);
			}
			else if(this.gameObject.name.Contains("Wizard"))
			{
				GetComponentInChildren<Animation>().Play("idle");
				LevelEditor.Instance.wizard.Remove(this);
			}
			
			if(LevelEditor.Instance.worker.Count < 1 && LevelEditor.Instance.wizard.Count < 1)
			{
				LevelEditor.Instance.WinAnimation();
			}
		}
		else
		{
			if(this.buttonProcessItem != null && this.buttonProcessItem.gameObject.activeInHierarchy)
			{
				GetComponent<AIPathMod>().canMove = false;
				GetComponent<AIPathMod>().speed = UnityEngine.Random.Range(this.minDefaultIdleSpeed, this.maxDefaultIdleSpeed);
				
				// A goblin whose target is already being processed gives up and heads home
				// empty-handed; otherwise the target is claimed with isProcessing and the
				// character faces it.
				if(this.gameObject.name == "Goblin" && this.buttonProcessItem.GetComponent<BlockBehaviour>().isProcessing)
				{
					userClicked = true;
					ReturningToHouse(startPosition);
					return;
				}
				else
				{
					this.buttonProcessItem.GetComponent<BlockBehaviour>().isProcessing = true;
					transform.LookAt(this.buttonProcessItem.transform.position);
				}
			}
			
			if(this.gameObject.name == "Worker")
			{
				GetComponent<TeleportBehave>().countTeleport = 0;
				GetComponent<TeleportBehave>().isTriggerTeleport = false;
				
				GetComponentInChildren<ParticleEmitter>().emit = false;
				
				// Workers on a live non-Building target branch on the target kind, and the first
				// matching name test decides: a BlockWoodStone item takes the axe branch before
				// the Stone test is reached.
				if(this.buttonProcessItem != null && this.buttonProcessItem.gameObject.activeInHierarchy
					&& !this.buttonProcessItem.tag.Contains("Building"))
				{
					// A worker cannot clear poison: the target is released and the worker goes
					// home unless helping.
					if(this.buttonProcessItem.tag.Contains("Poison"))
					{
						this.buttonProcessItem.SetControlState(UIButton.CONTROL_STATE.NORMAL);
						
						if(!isHelping)
							GoBackToHouse();
					}
					else if(this.buttonProcessItem.name.Contains("Direct") ||
						this.buttonProcessItem.name.Contains("Fairy") ||
						this.buttonProcessItem.name.Contains("Troll") ||
						this.buttonProcessItem.name.Contains("Seller"))
					{
						foreach (MeshRenderer tool in this.tool)
						{
							tool.enabled = false;
						}
						
						foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
						{
							toolSkinned.enabled = false;
						}
						
						// Direct items are harvested at once (fruit plays a sound) and finished by
						// WaitForAWhileToAnim; fairies, trolls and sellers start a trade where
						// both sides play transaksi and WaitForTransactionDone settles it 4.1 s
						// later.
						if (!this.buttonProcessItem.name.Contains("Fairy") &&
							!this.buttonProcessItem.name.Contains("Troll") &&
							!this.buttonProcessItem.name.Contains("Seller"))
						{
							if(this.buttonProcessItem.name.Contains("SmallFood") ||
								this.buttonProcessItem.name.Contains("BigFood"))
							{
								AudioMaxi.PlaySFX("spawnFruit");
							}
							
							GetComponentInChildren<Animation>().Play("harvest");
							StartCoroutine("WaitForAWhileToAnim");
						}
						else
						{
							GetComponentInChildren<Animation>().Play("transaksi");
							this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().Play("transaksi");
							this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().transform.LookAt(this.transform);
							
							StartCoroutine("WaitForTransactionDone");
						}
					}
					else
					{
						// BlockStone2 needs workerNeeded workers. With one, building state 80
						// starts the job; with more, the worker waits in state 50 and
						// LevelEditor.CheckTotalWorkerWaiting is consulted, turning to -135
						// degrees 0.2 s later when it returns false. The return skips the
						// single-worker progress bar.
						if(this.buttonProcessItem.name.Contains("BlockStone2"))
						{
							GetComponentInChildren<Animation>().Play("diam1");
							
							if(this.buttonProcessItem.GetComponent<BlockBehaviour>().workerNeeded == 1)
							{
								this.processBuildingSequence = 80;
							}
							else
							{
								charStatus = CharStatus.WaitingToWork;
								this.processBuildingSequence = 50;
								
								if(!LevelEditor.Instance.CheckTotalWorkerWaiting(this.buttonProcessItem))
								{
									StartCoroutine(WaitToSetRotation());
								}
							}
							return;
						}
						
						else if(this.buttonProcessItem.name.Contains("Wood") || this.buttonProcessItem.name.Contains("Mana"))
						{
							foreach (MeshRenderer tool in this.tool)
							{
								tool.enabled = false;
							}
							
							foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
							{
								toolSkinned.enabled = toolSkinned.name.Contains("axe");
							}
							
							animationSfx.Play("WorkWoodAnim");
							
							StartCoroutine("SpawnParticleWood");
							GetComponentInChildren<Animation>().Play("work");
						}
						else if(this.buttonProcessItem.name.Contains("Stone") || this.buttonProcessItem.name.Contains("Rock")
							|| this.buttonProcessItem.name.Contains("Gold"))
						{
							// A block a goblin is mining, or one with no units left (multiply
							// below 1), is abandoned: the worker goes home unless helping and the
							// item goes back through RestoreItem.
							if((this.buttonProcessItem.GetComponent<ResourceDummy>().goblinAtBlockBigGold) ||
								(this.buttonProcessItem.GetComponent<BlockBehaviour>().multiply < 1))
							{
								if(!isHelping)
									this.GoBackToHouse();
								
								UserInterface.Instance.RestoreItem(this.buttonProcessItem.GetComponent<BlockBehaviour>(),
									GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(
										this.buttonProcessItem.transform.position)*2f);
								
								return;
							}
							
							foreach (MeshRenderer tool in this.tool)
							{
								tool.enabled = false;
							}
							
							foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
							{
								toolSkinned.enabled = toolSkinned.name.Contains("sickle");
							}
							
							animationSfx.Play("WorkStoneWorkerAnim");
							
							StartCoroutine("SpawnParticleStone");
							GetComponentInChildren<Animation>().Play("work");
						}
						else if(this.buttonProcessItem.name.Contains("Bridge") || this.buttonProcessItem.name.Contains("Road"))
						{
							foreach (MeshRenderer tool in this.tool)
							{
								tool.enabled = false;
							}
							
							foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
							{
								toolSkinned.enabled = toolSkinned.name.Contains("hammer");
							}
							
							// Bridges get a fresh repair particle at the target, replacing any
							// earlier one; it is parented to this character's parent, which is why
							// OnDestroy removes it.
							if(this.buttonProcessItem.name.Contains("Bridge"))
							{
								if(repairInstantiantePar != null)
								{
									Destroy(repairInstantiantePar.gameObject);
								}
								
								repairInstantiantePar = Instantiate(LevelEditor.Instance.repairPar, this.buttonProcessItem.transform.position, Quaternion.identity) as ParticleEmitter;
								
								if(repairInstantiantePar != null)
								{
									repairInstantiantePar.name = LevelEditor.Instance.repairPar.name;
									repairInstantiantePar.transform.parent = transform.parent;
								}
							}
							
							GetComponentInChildren<Animation>().Play("repair_2");
							if(this.buttonProcessItem.name.Contains("Bridge"))
							{
								animationSfx.Play("RepairBridgeAnim");
							}
							else if(this.buttonProcessItem.name.Contains("Road"))
							{
								animationSfx.Play("RepairRoadAnim");
							}
							
							StartCoroutine("SpawnParticleWood");
							
							// Road sprites fade out over 4 s while the road is repaired.
							if(this.buttonProcessItem.name.Contains("Road"))
							{
								foreach(UIButton btn in this.buttonProcessItem.GetComponentsInChildren<UIButton>())
								{
									FadeSpriteAlpha.Do(btn, EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0), new EZAnimation.Interpolator(EZAnimation.linear), 4f, 0f);
								}
							}
						}
						else
						{
							// Boats complete instantly: a BoatComplete prefab takes the boat's
							// place, parent and scale, the boat is destroyed and no progress bar
							// runs.
							if(this.buttonProcessItem.name.Contains("Boat"))
							{
								parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/BoatComplete")) as GameObject;

								if (parGetResource != null)
								{
									parGetResource.name = "BoatComplete";
									parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
									parGetResource.transform.position = this.buttonProcessItem.transform.position;
									parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
								}
								
								Destroy(this.buttonProcessItem.gameObject);
								
								if(!isHelping)
									GoBackToHouse();
								
								return;
							}
							foreach (MeshRenderer tool in this.tool)
							{
								tool.enabled = false;
							}
							
							foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
							{
								toolSkinned.enabled = false;
							}
							
							GetComponentInChildren<Animation>().Play("harvest");
						}
						
						// Shows the worker's own progress bar from 0; Update's processSequence
						// state 100 fills it.
						progressBar.Value = 0;
						progressBar.Hide(false);
						
						// The default timeProcess is 2 s. Bridges and roads take 3, BigStone 6,
						// and BigGold and Castle 5.
						if(this.buttonProcessItem.gameObject.name.Contains("Bridge"))
						{
							timeProcess = 3f;
						}
						else if(this.buttonProcessItem.gameObject.name.Contains("Road"))
						{
							timeProcess = 3f;
						}
						else if(this.buttonProcessItem.gameObject.name.Contains("BigStone"))
						{
							timeProcess = 6f;
						}
						else if(this.buttonProcessItem.gameObject.name.Contains("BigGold"))
						{
							timeProcess = 5f;
						}
						else if(this.buttonProcessItem.gameObject.name.Contains("Castle"))
						{
							timeProcess = 5f;
						}
						else
						{
							timeProcess = 2f;
						}
						// Tower buildings whose name is not exactly Tower get their BuildingDummy
						// state set to 400.
						if(this.buttonProcessItem.gameObject.name.Contains("Tower") &&
							this.buttonProcessItem.name != "Tower")
						{
							this.buttonProcessItem.GetComponent<BuildingDummy>().processBuildingSequence = 400;
						}
						
						// Fill rate per unit of TimeBuildKeeper.deltaTime; the fixedDeltaTime
						// terms cancel. For timeProcess 2 and fixedDeltaTime 0.02: 2 / 0.02 = 100,
						// 1 / 100 = 0.01, 0.01 / 0.02 = 0.5, which is 1 / 2, so the bar reaches 1
						// after deltas summing to 2.
						timeProcessEachFrame = 1 / (timeProcess / Time.fixedDeltaTime) / Time.fixedDeltaTime;
						processSequence = 100;
					}
				}
				else if(this.buttonProcessItem != null && this.buttonProcessItem.gameObject.activeInHierarchy)
				{
					GetComponentInChildren<Animation>().Play("diam1");
					if(this.buttonProcessItem.GetComponent<BlockBehaviour>().workerNeeded == 1)
					{
						this.processBuildingSequence = 80;
					}
					else
					{
						charStatus = CharStatus.WaitingToWork;
						this.processBuildingSequence = 50;
						
						if(!LevelEditor.Instance.CheckTotalWorkerWaiting(this.buttonProcessItem))
						{
							StartCoroutine(WaitToSetRotation());
						}
					}
				}
				else if(this.charStatus != CharStatus.WaitingToWork)
				{
					if(!isHelping)
						this.GoBackToHouse();
				}
			}
			else if(this.gameObject.name == "Wizard")
			{
				GetComponent<TeleportBehave>().countTeleport = 0;
				GetComponent<TeleportBehave>().isTriggerTeleport = false;
				
				// Wizards handle only Poison and Frozen targets; the bar stays hidden and
				// WaitWizardAnimAWhile starts the cure timer after the sihir clip.
				if(this.buttonProcessItem != null && this.buttonProcessItem.gameObject.activeInHierarchy &&
					this.buttonProcessItem.tag == "Poison")
				{
					progressBar.Value = 0;
					progressBar.Hide(true);
					GetComponentInChildren<Animation>().Play("sihir");
					StartCoroutine("WaitWizardAnimAWhile");
				}
				else if(this.buttonProcessItem != null && this.buttonProcessItem.gameObject.activeInHierarchy &&
					this.buttonProcessItem.tag == "Frozen")
				{
					progressBar.Value = 0;
					progressBar.Hide(true);
					GetComponentInChildren<Animation>().Play("sihir");
					StartCoroutine("WaitWizardAnimAWhile");
				}
			}
			else if(this.gameObject.name == "Goblin")
			{
				GetComponentInChildren<ParticleEmitter>().emit = false;
				StopCoroutine("RandomGoblinRunEvent");
				
				if(this.buttonProcessItem != null && this.buttonProcessItem.gameObject.activeInHierarchy)
				{
					// On BlockBigGold the goblin shows its pickaxe and sets goblinAtBlockBigGold,
					// which makes workers arriving at that block abandon it, then mines for 3 s.
					// Other targets are taken after 1 s.
					if(this.buttonProcessItem.name.Contains("BlockBigGold"))
					{
						foreach (MeshRenderer tool in this.tool)
						{
							if(tool.name.Contains("pickaxe"))
							{
								tool.enabled = true;
							}
						}
						this.buttonProcessItem.GetComponent<ResourceDummy>().goblinAtBlockBigGold = true;
						GetComponentInChildren<Animation>().Play("goblin_work");
						animationSfx.Play("WorkStoneAnim");
						StartCoroutine("SpawnParticleStone");
						StartCoroutine("WaitGoblinStealBigGold");
					}
					else
					{
						GetComponentInChildren<Animation>().Play("steal_food");
						StartCoroutine("WaitGoblinStealFood");
					}
				}
				else
				{
					userClicked = true;
					ReturningToHouse(startPosition);
				}
			}
		}
	}
	
	private IEnumerator WaitToSetRotation()
	{
		yield return new WaitForSeconds(0.2f);
		transform.eulerAngles = new Vector3(0f, -135f, 0f);
	}
	
	/// <summary>
	/// 0.2 s later the character faces btn, turns Working and moves to building state 80, which
	/// starts the job once it has stopped moving.
	/// </summary>
	public IEnumerator LookTarget(UIButton btn)
	{
		yield return new WaitForSeconds(0.2f);

		transform.LookAt(btn.transform.position);
		
		charStatus = CharStatus.Working;
		this.processBuildingSequence = 80;
	}
	
	/// <summary>
	/// After 3 s of mining, stops the mining effects, records the item name and its gives value as
	/// loot and removes it from the shared queue; WaitForAWhileToAnim then finishes the theft and
	/// sends the goblin home. Level 28 raises a UI flag, and two achievements are counted.
	/// </summary>
	private IEnumerator WaitGoblinStealBigGold()
	{
		yield return new WaitForSeconds(3);
		AudioMaxi.PlaySFX("takeitem");

		StopCoroutine("SpawnParticleStone");
		animationSfx.Stop();
		
		foreach (MeshRenderer tool in this.tool)
		{
			tool.enabled = false;
		}

		if(this.buttonProcessItem != null)
		{
			this.buttonProcessItem.GetComponent<ResourceDummy>().goblinAtBlockBigGold = false;
			this.stolenResourcesName = this.buttonProcessItem.name;
			givenResource = this.buttonProcessItem.GetComponent<BlockBehaviour>().gives;
			LevelEditor.Instance.queueItem.Remove(this.buttonProcessItem);
			
			if(GlobalDefines.Instance.NowLevel == 28)
			{
				UserInterface.Instance.isGoblinStolenYourGoldMiner = true;
			}
			
			UserInterface.Instance.AddAndCheckAchievement("21_Oops", "TROPHY_OOPS_INFO");
			UserInterface.Instance.AddAndCheckAchievement("22_Good_Doer", "TROPHY_GOOD_DOER_INFO");
			
			StartCoroutine("WaitForAWhileToAnim");
		}
		else
		{
			userClicked = true;
			ReturningToHouse(startPosition);
		}
	}
	
	/// <summary>
	/// After 1 s the food is taken only if the target still exists and is active; otherwise the
	/// goblin returns home flagged as clicked, with nothing shown in hand.
	/// </summary>
	private IEnumerator WaitGoblinStealFood()
	{
		yield return new WaitForSeconds(1);
		
		if(this.buttonProcessItem != null && this.buttonProcessItem.gameObject.activeInHierarchy)
		{
			AudioMaxi.PlaySFX("takeitem");
			this.stolenResourcesName = this.buttonProcessItem.name;
			givenResource = this.buttonProcessItem.GetComponent<BlockBehaviour>().gives;
			LevelEditor.Instance.queueItem.Remove(this.buttonProcessItem);
			StartCoroutine("WaitForAWhileToAnim");
		}
		else
		{
			userClicked = true;
			ReturningToHouse(startPosition);
		}
	}
	
	/// <summary>
	/// Handles a click on an enemy. Movement and sounds stop and the target button is released. A
	/// goblin cancels the stumble loop and whichever steal timer matches its target, plays pain,
	/// becomes unclickable, frees its target's marks and runs home empty 0.2 s later. A witch hands
	/// the target to EnemySpawnBehave.
	/// </summary>
	public void UserClickCharacter()
	{
		GetComponent<AIPathMod>().canMove = false;
		if(animationSfx) animationSfx.Stop();
		if(this.buttonProcessItem != null)
		{
			this.buttonProcessItem.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			
			if(this.gameObject.name.Contains("Goblin"))
			{
				StopCoroutine("RandomGoblinRunEvent");
				StopCoroutine(this.buttonProcessItem.gameObject.name.Contains("BlockBigGold") ?
					"WaitGoblinStealBigGold" : "WaitGoblinStealFood");
			}
		}
		
		if(this.gameObject.name.Contains("Goblin"))
		{
			AudioMaxi.PlaySFX("goblinPain");
			foreach(UIButton button in GetComponentsInChildren<UIButton>())
			{
				if(button.name.Contains("Button"))
				{
					button.controlIsEnabled = false;
					button.GetComponent<BoxCollider>().enabled = false;
				}
			}
			
			// In the level 4 tutorial, clicking while time is frozen (timescale at or below 0)
			// advances the tutorial step.
			if(GlobalDefines.Instance.NowLevel == 4
				&& UserInterface.Instance.idxTuto == 1 && TimeFreezeKeeper.timescale <= 0)
			{
				Tutorial.Instance.CheckClickButton(Tutorial.Instance.okTuto);
			}
			
			foreach (MeshRenderer tool in this.tool)
			{
				tool.enabled = false;
			}
			GetComponentInChildren<Animation>().Play("pain");
			if(this.buttonProcessItem != null)
			{
				this.buttonProcessItem.GetComponent<ResourceDummy>().goblinAtBlockBigGold = false;
				this.buttonProcessItem.GetComponent<BlockBehaviour>().isProcessing = false;
				this.buttonProcessItem.GetComponent<ResourceDummy>().enemyMarkThisTarget = false;
			}
			
			StopCoroutine("SpawnParticleStone");
			StartCoroutine("WaitForAnimGoblinPain");
		}
		else if(this.gameObject.name.Contains("Witch"))
		{
			AudioMaxi.PlaySFX("witchPain");
			GetComponent<EnemySpawnBehave>().UserClickWitch(this.buttonProcessItem);
		}
	}
	
	private IEnumerator WaitForAnimGoblinPain()
	{
		yield return new WaitForSeconds(0.2f);
		GetComponentInChildren<Animation>().Play("walk");
		stolenResourcesName = string.Empty;
		userClicked = true;
		ReturningToHouse(startPosition);
	}
	
	/// <summary>
	/// Timed part of a wizard cure. A Castle gets three cure effects at 1.5, 5 and 8.5 s; other
	/// targets just wait 1.5 s. The 1 s process then starts, and Update's state 100 calls
	/// DisablePoison or DisableFrozen when it ends.
	/// </summary>
	private IEnumerator WaitWizardAnimAWhile()
	{
		if(this.buttonProcessItem != null && this.buttonProcessItem.name.Contains("Castle"))
		{
			yield return new WaitForSeconds(1.5f);
			AudioMaxi.PlaySFX("clearPoison");
			
			Transform cureObj;
			// Each cure effect is spawned from the PoolObject pool 50 units above the pool root,
			// faded out and despawned after 2 s.
			cureObj = PoolManager.Pools["PoolObject"].Spawn(UserInterface.Instance.spawnEffectWizardCure);
			if(cureObj != null)
			{
				cureObj.name = "WizardCure";
				cureObj.transform.eulerAngles = new Vector3(30, 45, 0);
				cureObj.transform.parent = PoolManager.Pools["PoolObject"].transform;
				cureObj.GetComponent<PackedSprite>().PlayAnim(0);
				cureObj.GetComponent<PackedSprite>().SetColor(new Color(1f, 1f, 1f, 1f));
				cureObj.transform.localPosition = new Vector3(0, 50, 0);
				FadeSprite.Do(cureObj.GetComponent<PackedSprite>(), EZAnimation.ANIM_MODE.To,
					new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 1f);
				PoolManager.Pools["PoolObject"].Despawn(cureObj, 2f);
			}
			
			yield return new WaitForSeconds(3.5f);
			cureObj = PoolManager.Pools["PoolObject"].Spawn(UserInterface.Instance.spawnEffectWizardCure);
			if(cureObj != null)
			{
				cureObj.name = "WizardCure";
				cureObj.transform.eulerAngles = new Vector3(30, 45, 0);
				cureObj.transform.parent = PoolManager.Pools["PoolObject"].transform;
				cureObj.GetComponent<PackedSprite>().PlayAnim(0);
				cureObj.GetComponent<PackedSprite>().SetColor(new Color(1f, 1f, 1f, 1f));
				cureObj.transform.localPosition = new Vector3(0, 50, 0);
				FadeSprite.Do(cureObj.GetComponent<PackedSprite>(), EZAnimation.ANIM_MODE.To,
					new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 1f);
				PoolManager.Pools["PoolObject"].Despawn(cureObj, 2f);
			}
			
			yield return new WaitForSeconds(3.5f);
			AudioMaxi.PlaySFX("clearPoison");
			cureObj = PoolManager.Pools["PoolObject"].Spawn(UserInterface.Instance.spawnEffectWizardCure);
			if(cureObj != null)
			{
				cureObj.name = "WizardCure";
				cureObj.transform.eulerAngles = new Vector3(30, 45, 0);
				cureObj.transform.parent = PoolManager.Pools["PoolObject"].transform;
				cureObj.GetComponent<PackedSprite>().PlayAnim(0);
				cureObj.GetComponent<PackedSprite>().SetColor(new Color(1f, 1f, 1f, 1f));
				cureObj.transform.localPosition = new Vector3(0, 50, 0);
				FadeSprite.Do(cureObj.GetComponent<PackedSprite>(), EZAnimation.ANIM_MODE.To,
					new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 1f);
				PoolManager.Pools["PoolObject"].Despawn(cureObj, 2f);
			}
			
			GetComponentInChildren<Animation>().Play("idle");
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			AudioMaxi.PlaySFX("clearPoison");
		}
		
		timeProcess = 1f;
		timeProcessEachFrame = 1 / (timeProcess / Time.fixedDeltaTime) / Time.fixedDeltaTime;
		processSequence = 100;
	}
	
	/// <summary>
	/// Finishes a harvest in a fixed order. If this take uses up the item (multiply 1, not
	/// Resources or Clear, not BigGold) its sprites fade over 0.15 s. UpdatePath then frees or
	/// moves the item, and 0.02 s later StoreAndDestroyResource records the loot and sends the
	/// character home.
	/// </summary>
	private IEnumerator WaitForAWhileToAnim()
	{
		if(this.buttonProcessItem != null && this.buttonProcessItem.tag != "Resources" &&
			this.buttonProcessItem.tag != "Clear" && this.buttonProcessItem.GetComponent<BlockBehaviour>().multiply == 1
			&& !this.buttonProcessItem.name.Contains("BigGold"))
		{
			foreach(UIButton btn in this.buttonProcessItem.GetComponentsInChildren<UIButton>())
			{
				FadeSprite.Do(btn, EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 0.15f, 0f);
			}
		}
		yield return new WaitForSeconds(0.15f);
		this.UpdatePath();
		
		yield return new WaitForSeconds(0.02f);
		this.StoreAndDestroyResource();
	}
	
	/// <summary>
	/// After the 4.1 s trade the result depends on the partner: a fairy reveals all hidden
	/// buildings and resources and flies off, a troll is sent to a level-specific point, and a
	/// seller pays its gives value and is reset for the next trade.
	/// </summary>
	private IEnumerator WaitForTransactionDone()
	{
		AudioMaxi.PlaySFX("trade");
		yield return new WaitForSeconds(4.1f);
		if(this.buttonProcessItem.name.Contains("Fairy"))
		{
			//fairy
			foreach(BuildingDummy building in LevelEditor.Instance.buildingParent.GetComponentsInChildren<BuildingDummy>())
			{
				// Hidden buildings become visible and clickable and are moved 1000 units down
				// together with their star.
				if(building.GetComponent<BlockBehaviour>().hidden)
				{
					building.GetComponent<BlockBehaviour>().hidden = false;
					foreach(UIButton btn in building.GetComponentsInChildren<UIButton>())
					{
						btn.GetComponent<MeshRenderer>().enabled = true;
					}
					building.GetComponent<BoxCollider>().enabled = true;
					
					building.transform.position = new Vector3(building.transform.position.x, building.transform.position.y - 1000f, building.transform.position.z);
					
					if(building.refStar != null)
					{
						building.refStar.transform.position = new Vector3(building.refStar.transform.position.x, building.refStar.transform.position.y - 1000f, building.refStar.transform.position.z);
					}
				}
			}
			
			//fairy
			foreach(BlockBehaviour resource in LevelEditor.Instance.resourcesParent.GetComponentsInChildren<BlockBehaviour>())
			{
				if(resource.hidden)
				{
					resource.hidden = false;
					foreach(UIButton btn in resource.GetComponentsInChildren<UIButton>())
					{
						btn.GetComponent<MeshRenderer>().enabled = true;
					}
					resource.GetComponent<BoxCollider>().enabled = true;
				}
			}
			
			// The fairy plays its fly clip and the worker goes home empty-handed while the fairy's
			// exit runs.
			this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().Play("fly");
			GoBackToHouse();

			StartCoroutine(WaitAWhileFairyBeforeLeave(buttonProcessItem.gameObject));
		}
		else if (this.buttonProcessItem.name.Contains("Troll"))
		{
			charStatus = CharStatus.Idle;
			this.buttonProcessItem.transform.parent.GetComponent<Seeker>().startEndModifier.exactEndPoint = StartEndModifier.Exactness.Original;
			
			// Troll destinations are fixed per level (7, 23, 36, 42), and only level 7 also sets
			// the earthquake flag; on other levels the troll is not moved.
			if(GlobalDefines.Instance.NowLevel == 7)
			{
				AudioMaxi.PlaySFX("clickTroll");
				this.buttonProcessItem.transform.parent.transform.localEulerAngles = Vector3.zero;
				this.buttonProcessItem.transform.parent.GetComponent<CharacterBehavior>().GoToPosition(new Vector3(216, 0, 54));
				LevelEditor.Instance.isEarthquake = true;
			}
			else if(GlobalDefines.Instance.NowLevel == 23)
			{
				AudioMaxi.PlaySFX("clickTroll");
				this.buttonProcessItem.transform.parent.transform.localEulerAngles = Vector3.zero;
				this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().transform.localEulerAngles = Vector3.zero;
				this.buttonProcessItem.transform.parent.GetComponent<CharacterBehavior>().GoToPosition(new Vector3(260, 0, 180));
			}
			else if(GlobalDefines.Instance.NowLevel == 36)
			{
				AudioMaxi.PlaySFX("clickTroll");
				this.buttonProcessItem.transform.parent.transform.localEulerAngles = Vector3.zero;
				this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().transform.localEulerAngles = Vector3.zero;
				this.buttonProcessItem.transform.parent.GetComponent<CharacterBehavior>().GoToPosition(new Vector3(-240, 1, -300));
			}
			else if(GlobalDefines.Instance.NowLevel == 42)
			{
				AudioMaxi.PlaySFX("clickTroll");
				this.buttonProcessItem.transform.parent.transform.localEulerAngles = Vector3.zero;
				this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().transform.localEulerAngles = Vector3.zero;
				this.buttonProcessItem.transform.parent.GetComponent<CharacterBehavior>().GoToPosition(new Vector3(-215, 1, -327));
			}
			
			GoBackToHouse();
		}
		else if (this.buttonProcessItem.name.Contains("Seller"))
		{
			// The seller's parent name becomes resourcesName, which AddResourcesToInterface reads
			// together with givenResource once the worker is home.
			this.resourcesName = this.buttonProcessItem.transform.parent.name;

			givenResource = this.buttonProcessItem.GetComponent<BlockBehaviour>().gives;

			this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			this.buttonProcessItem.transform.eulerAngles = new Vector3(0f, 225f, 0f);
			this.buttonProcessItem.GetComponent<BlockBehaviour>().isProcessing = false;
			this.buttonProcessItem.transform.parent.GetComponentInChildren<Animation>().Play("idle");
			this.buttonProcessItem.controlIsEnabled = true;
			this.ReturningToHouse();
		}
	}
	
	/// <summary>
	/// Sends a troll to pos. Its click buttons are disabled and its first Collider child moves to
	/// the Character layer, then all paths are refreshed; the path itself is requested 0.3 s later
	/// from WaitToRefreshPath.
	/// </summary>
	private void GoToPosition(Vector3 pos)
	{
		StopCoroutine("WaitForIdle");
		charStatus = CharStatus.Returning;
		
		foreach(UIButton obj in GetComponentsInChildren<UIButton>())
		{
			if(obj.name.Contains("TrollButton"))
			{
				obj.controlIsEnabled = false;
			}
		}
		
		foreach(Transform colliderTransform in GetComponentsInChildren<Transform>())
		{
			if (colliderTransform.name.Contains("Collider"))
			{
				colliderTransform.gameObject.layer = LayerMask.NameToLayer("Character");
				break;
			}
		}
		
		SettingStructure.RefreshAllPath();
		
		StartCoroutine(WaitToRefreshPath(pos));
	}
	
	private IEnumerator WaitToRefreshPath(Vector3 pos)
	{
		yield return new WaitForSeconds(0.3f);
		
		Pathfinding.Node travelNode = AstarPath.active.GetNearest(pos, Pathfinding.NNConstraint.Default).node;
		
		if(travelNode != null)
		{
			GetComponent<Seeker>().startEndModifier.exactEndPoint = StartEndModifier.Exactness.Original;
			GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
				new Vector3((float)travelNode.position.x/1000f, (float)travelNode.position.y/1000f, (float)travelNode.position.z/1000f),
				this.BeginTrollReturning);
		}
	}
	
	/// <summary>
	/// Troll walk at speed 10 with a step sound every 0.8 s (trollStep1 or trollStep2, as integer
	/// Random.Range(1, 3) gives 1 or 2). When trollStatus contains Feed, an earthquake follows 6 s
	/// after the walk starts.
	/// </summary>
	private void BeginTrollReturning(Pathfinding.Path p)
	{
		if (p.path.Count > 0)
		{
			GetComponentInChildren<Animation>().Play("jalan");
			GetComponent<AIPathMod>().canMove = true;
			GetComponent<AIPathMod>().speed = 10f;
			foreach (MeshRenderer tool in this.tool)
			{
				tool.enabled = false;
			}
			
			StartCoroutine("PlayTrollStepSound");
			if(LevelEditor.Instance.trollStatus.Contains("Feed"))
				StartCoroutine(BeginToEarthQuake());
		}
	}
	
	private IEnumerator BeginToEarthQuake()
	{
		yield return new WaitForSeconds(6f);
		
		AudioMaxi.PlaySFX("earthquake");
		LevelEditor.Instance.TriggerEarthQuake();
	}
	
	private IEnumerator PlayTrollStepSound()
	{
		yield return new WaitForSeconds(0.8f);
		AudioMaxi.PlaySFX("trollStep" + UnityEngine.Random.Range(1, 3));
		CallPlayTrollStepSoundAgain();
	}
	
	private void CallPlayTrollStepSoundAgain()
	{
		StartCoroutine("PlayTrollStepSound");
	}

	/// <summary>
	/// Fairy exit. Levels listed in listAvailableFairy get a level-specific effect under the UI
	/// camera for 1.5 s. The fairy then turns and flies up to height 250, offset 15 and 50 units
	/// toward one of two random sides over 3 s; paths are refreshed after 2 s and the fairy object
	/// is destroyed 3 s after that.
	/// </summary>
	private IEnumerator WaitAWhileFairyBeforeLeave(GameObject obj)
	{
		AudioMaxi.PlaySFX("fairyWork");
		
		Transform effectFairy = null;

		// The level number is formatted with the invariant culture so the lookup string does not
		// depend on the device locale.
		if(Module.CheckItem(GlobalDefines.Instance.NowLevel.ToString("", CultureInfo.InvariantCulture),
			LevelEditor.Instance.listAvailableFairy) != -1)
		{
			LevelEditor.Instance.FadeBGAdded();
			effectFairy = Instantiate(Resources.Load("LevelEditor/EffectFairy" + GlobalDefines.Instance.NowLevel, typeof(Transform))) as Transform;

			if (effectFairy != null)
			{
				effectFairy.transform.parent = this.uiCam.transform;
				if(GlobalDefines.Instance.NowLevel == 5)
				{
					effectFairy.transform.localPosition = new Vector3(0, 0, 10);
				}
				else if(GlobalDefines.Instance.NowLevel == 10)
				{
					effectFairy.transform.localPosition = new Vector3(0, -300, 10);
				}
				else if(GlobalDefines.Instance.NowLevel == 12)
				{
					effectFairy.transform.localPosition = new Vector3(-250, -50, 10);
				}
				else if(GlobalDefines.Instance.NowLevel == 24)
				{
					effectFairy.transform.localPosition = new Vector3(0, -300, 10);
				}
			}
		}
	
		yield return new WaitForSeconds(1.5f);
		if(effectFairy != null)
			Destroy(effectFairy.gameObject);
		
		obj.transform.parent.GetComponent<CharacterBehavior>().charShadow.Hide(true);
		AnimateRotation.Do(obj.transform.parent.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(0, 30, 0),
			new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0f);
		
		if(UnityEngine.Random.Range(0, 2) == 0)
		{
			AnimatePosition.Do(obj.transform.parent.gameObject, EZAnimation.ANIM_MODE.To,
				new Vector3(obj.transform.parent.transform.localPosition.x-15, 250,
				obj.transform.parent.transform.localPosition.z+50), new EZAnimation.Interpolator(EZAnimation.linear),
				3f, 0f);
		}
		else
		{
			AnimatePosition.Do(obj.transform.parent.gameObject, EZAnimation.ANIM_MODE.To,
				new Vector3(obj.transform.parent.transform.localPosition.x+15, 250,
				obj.transform.parent.transform.localPosition.z-50), new EZAnimation.Interpolator(EZAnimation.linear),
				3f, 0f);
		}
		
		yield return new WaitForSeconds(2f);
		
		SettingStructure.RefreshAllPath();
		
		yield return new WaitForSeconds(3f);
		
		Destroy(obj.transform.parent.gameObject);
	}

	/// <summary>
	/// Completes a cure on a poisoned target: shows a cure effect 20 units above it, fades its
	/// first Poison sprite, retags it Building with poison 0, and retags its Objective children so
	/// they no longer count. The wizard is then settled through IdleStop as Returning, the target
	/// released, and objectives rechecked unless it is the AirShip.
	/// </summary>
	private void DisablePoison()
	{	
		PackedSprite[] sprites = this.buttonProcessItem.GetComponentsInChildren<PackedSprite>();

		Transform cureObj;
		cureObj = PoolManager.Pools["PoolObject"].Spawn(UserInterface.Instance.spawnEffectWizardCure);
		if(cureObj != null)
		{
			cureObj.name = "WizardCure";
			cureObj.transform.eulerAngles = new Vector3(30, 45, 0);
			cureObj.transform.parent = PoolManager.Pools["PoolObject"].transform;
			cureObj.GetComponent<PackedSprite>().PlayAnim(0);
			cureObj.GetComponent<PackedSprite>().SetColor(new Color(1f, 1f, 1f, 1f));
			cureObj.transform.localPosition = new Vector3(this.buttonProcessItem.transform.position.x,
				this.buttonProcessItem.transform.position.y+20, this.buttonProcessItem.transform.position.z);
			FadeSprite.Do(cureObj.GetComponent<PackedSprite>(), EZAnimation.ANIM_MODE.To,
				new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 1f);
			PoolManager.Pools["PoolObject"].Despawn(cureObj, 2f);
		}
		
		foreach (PackedSprite sprite in sprites)
		{
			if(sprite.name.Contains("Poison"))
			{
				FadeSpriteAlpha.Do(sprite, EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 0f);
				break;
			}
		}
		
		this.buttonProcessItem.tag = "Building";
		this.buttonProcessItem.GetComponent<BlockBehaviour>().poison = 0;
		
		foreach(Transform trans in this.buttonProcessItem.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
		{
			if(trans.name.Contains("Objective"))
			{
				trans.tag = "NotObjective";
			}
		}
		
		charStatus = CharStatus.Returning;
		this.IdleStop();
		this.buttonProcessItem.GetComponent<BlockBehaviour>().isProcessing = false;
		this.buttonProcessItem.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		
		if(this.buttonProcessItem.name != "AirShip")
		{
			UserInterface.Instance.CheckObjectiveIsDone();
		}
	}
	
	/// <summary>
	/// Completes a cure on a frozen target. A frozen Castle is swapped for a CastleComplete prefab
	/// and destroyed; any other target shows a cure effect and is restored by
	/// LevelEditor.RestoreBuilding.
	/// </summary>
	private void DisableFrozen()
	{
		if(this.buttonProcessItem != null && !this.buttonProcessItem.name.Contains("Castle"))
		{
			Transform cureObj;
			cureObj = PoolManager.Pools["PoolObject"].Spawn(UserInterface.Instance.spawnEffectWizardCure);
			if(cureObj != null)
			{
				cureObj.name = "WizardCure";
				cureObj.transform.eulerAngles = new Vector3(30, 45, 0);
				cureObj.transform.parent = PoolManager.Pools["PoolObject"].transform;
				cureObj.GetComponent<PackedSprite>().PlayAnim(0);
				cureObj.GetComponent<PackedSprite>().SetColor(new Color(1f, 1f, 1f, 1f));
				cureObj.transform.localPosition = new Vector3(this.buttonProcessItem.transform.position.x,
					this.buttonProcessItem.transform.position.y+20, this.buttonProcessItem.transform.position.z);
				FadeSprite.Do(cureObj.GetComponent<PackedSprite>(), EZAnimation.ANIM_MODE.To,
					new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.linear), 1f, 1f);
				PoolManager.Pools["PoolObject"].Despawn(cureObj, 2f);
			}
		}

		charStatus = CharStatus.Returning;
		this.IdleStop();
		
		if(this.buttonProcessItem != null && this.buttonProcessItem.name.Contains("Castle"))
		{
			if(this.buttonProcessItem.gameObject.name.Contains("Castle"))
			{
				parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/CastleComplete")) as GameObject;
				
				if (parGetResource != null)
				{
					parGetResource.name = "CastleComplete";
					parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
					parGetResource.transform.position = this.buttonProcessItem.transform.position;
					parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
				}
				
				Destroy(this.buttonProcessItem.gameObject);
			}
		}
		else
		{
			LevelEditor.Instance.RestoreBuilding(this.buttonProcessItem);
		}
	}
	
	/// <summary>
	/// Asks LevelEditor to check trapped workers 0.5 s after a harvest or delivery.
	/// </summary>
	private IEnumerator CheckWorkerTrapped()
	{
		yield return new WaitForSeconds(0.5f);
		LevelEditor.Instance.CheckTrappedWorker(LevelEditor.Instance.workerHouseCheckPoint);
	}
	
	/// <summary>
	/// Records the finished item's name, gives, gives2 and tag for AddResourcesToInterface,
	/// replaces or consumes the item, and picks the trip: loot carried home for most items, an
	/// empty walk home for Clear repair jobs. With no target it still returns home.
	/// </summary>
	private void StoreAndDestroyResource()
	{
		this.progressBar.Hide(true);
		if(this.buttonProcessItem != null)
		{
			resourcesName = this.buttonProcessItem.name;
			givenResource = this.buttonProcessItem.GetComponent<BlockBehaviour>().gives;
			givenResource2 = this.buttonProcessItem.GetComponent<BlockBehaviour>().gives2;
			resourcesTag = this.buttonProcessItem.tag;
			
			if(resourcesTag == "Clear")
			{
				// Bridge names are matched from the numbered variants down to plain Bridge, so
				// Bridge3 gets Bridge3Complete while Bridge1 falls through to BridgeComplete. The
				// new piece is placed at resourcesPos, the spot saved before UpdatePath could move
				// the block.
				if(this.buttonProcessItem.gameObject.name.Contains("Bridge0"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge0Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge0Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge9"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge9Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge9Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge8"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge8Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge8Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge7"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge7Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge7Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge6"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge6Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge6Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge5"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge5Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge5Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge4"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge4Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge4Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge3"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge3Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge3Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge2"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/Bridge2Complete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "Bridge2Complete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
				else if(this.buttonProcessItem.gameObject.name.Contains("Bridge"))
				{
					parGetResource = Instantiate(Resources.Load("LevelEditor/Resources/BridgeComplete")) as GameObject;

					if (parGetResource != null)
					{
						parGetResource.name = "BridgeComplete";
						parGetResource.transform.parent = this.buttonProcessItem.transform.parent;
						parGetResource.transform.position = resourcesPos;
						parGetResource.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
					}
				}
			}
			
			if(!this.buttonProcessItem.tag.Contains("Resources"))
			{
				// Each take removes one unit. Example: multiply 2 drops to 1 and the item stays
				// for another trip; from 1 it drops to 0 and the item is despawned (Auto items,
				// back to the pool) or destroyed. BigGold is replaced by the form for its
				// remaining count when that is not negative, or form 4 in full mode, and
				// destroyed.
				this.buttonProcessItem.GetComponent<BlockBehaviour>().multiply--;
				
				if(this.buttonProcessItem.name.Contains("BigGold"))
				{
					if((this.buttonProcessItem.GetComponent<BlockBehaviour>().multiply >= 0) &&
						!this.buttonProcessItem.GetComponent<BlockBehaviour>().isMarkToFullMode)
					{
						LevelEditor.Instance.UpgradeResourceForm(this.buttonProcessItem,
							this.buttonProcessItem.GetComponent<BlockBehaviour>().multiply);
					}
					else if(this.buttonProcessItem.GetComponent<BlockBehaviour>().isMarkToFullMode)
					{
						LevelEditor.Instance.UpgradeResourceForm(this.buttonProcessItem, 4);
					}
					
					Destroy(this.buttonProcessItem.gameObject);
				}
				if(this.buttonProcessItem.GetComponent<BlockBehaviour>().multiply < 1 && !this.buttonProcessItem.name.Contains("BigGold"))
				{
					if(this.buttonProcessItem.name.Contains("Auto"))
					{
						if(this.buttonProcessItem.transform.parent.gameObject.activeInHierarchy)
						{
							PathologicalGames.PoolManager.Pools["PoolObject"].Despawn(this.buttonProcessItem.transform.parent.transform);
						}
					}
					else
					{
						Destroy(this.buttonProcessItem.gameObject);
					}
				}
			}
			else
			{
				// Resources items except FlowerMana are replaced by form 0 and destroyed; a
				// FlowerMana stays, as UpdatePath already made it usable again.
				resourcesName = this.buttonProcessItem.name;
				if(!this.buttonProcessItem.name.Contains("FlowerMana"))
				{
					LevelEditor.Instance.UpgradeResourceForm(this.buttonProcessItem, 0);
					Destroy(this.buttonProcessItem.gameObject);
				}
			}
			
			if(resourcesTag != "Clear")
			{
				if(this.gameObject.name.Contains("Goblin"))
				{
					ReturningToHouse(startPosition);
				}
				else
				{
					ReturningToHouse();
				}
			}
			else
			{
				// Clear jobs leave nothing to carry, so the worker goes home idle unless helping.
				if(!isHelping)
					GoBackToHouse();
			}
		}
		else
		{
			if(this.gameObject.name.Contains("Goblin"))
			{
				ReturningToHouse(startPosition);
			}
			else
			{
				ReturningToHouse();
			}
		}
	}
	
	/// <summary>
	/// Credits the loot recorded by StoreAndDestroyResource once the character is home, then resets
	/// it and refreshes counters. Resources items use fixed amounts (BigFood 6, SmallFood 3,
	/// FlowerMana2 5, FlowerMana 2, Seller its gives value, anything else 0); BigResource and all
	/// other tags use givenResource.
	/// </summary>
	public void AddResourcesToInterface()
	{
		if(GetComponent<TeleportBehave>())
		{
			GetComponent<TeleportBehave>().isTriggerTeleport = false;
			GetComponent<TeleportBehave>().countTeleport = 0;
		}
		
		foreach (MeshRenderer tool in this.tool)
		{
			tool.enabled = false;
		}
		
		foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
		{
			toolSkinned.enabled = false;
		}
		
		this.charStatus = CharStatus.Idle;
		
		if(resourcesTag.Contains("Resources"))
		{
			int amount = 0;

			if(resourcesName.Contains("Seller"))
			{
				amount = givenResource;
			}
			else if(resourcesName.Contains("BigFood"))
			{
				amount = 6;
			}
			else if(resourcesName.Contains("SmallFood"))
			{
				amount = 3;
			}
			
			else if(resourcesName.Contains("FlowerMana2"))
			{
				// Reached only for FlowerMana2, which must be tested before FlowerMana since its
				// name contains the shorter one; both flowers also feed the power-up timer.
				amount = 5;
				PowerUpBehave.Instance.AddManaToTimerPowerUp();
			}
			else if(resourcesName.Contains("FlowerMana"))
			{
				amount = 2;
				PowerUpBehave.Instance.AddManaToTimerPowerUp();
			}
			
			UserInterface.Instance.AddResource(resourcesName, amount, LevelEditor.Instance.workerHousePos, true);
		}
		else if(resourcesTag.Contains("BigResource"))
		{
			int amount = 0;

			if(resourcesName.Contains("Seller"))
			{
				amount = givenResource;
			}
			else if(resourcesName.Contains("BigStone"))
			{
				amount = givenResource;
			}
			else if(resourcesName.Contains("BigGold"))
			{
				amount = givenResource;
			}
			
			UserInterface.Instance.AddResource(resourcesName, amount, LevelEditor.Instance.workerHousePos, true);
		}
		else
		{
			int amount = givenResource;
			
			string res2 = resourcesName;
			bool hasSecondResource = false;
			// A combined resource gives two rewards. The cut drops the item name's "BlockWood" (9
			// characters) or "BlockStone" (10), keeping the second resource: "BlockWoodStone2"
			// becomes "Stone2", "BlockStoneGold" becomes "Gold". The second reward follows 0.3 s
			// later.
			if(resourcesName.Contains("WoodStone"))
			{
				res2 = res2.Substring(9);
				resourcesName = "Wood";
				hasSecondResource = true;
			}
			else if(resourcesName.Contains("StoneGold"))
			{
				res2 = res2.Substring(10);
				resourcesName = "Stone";
				hasSecondResource = true;
			}
			
			UserInterface.Instance.AddResource(resourcesName, amount, LevelEditor.Instance.workerHousePos, true);
			
			if(hasSecondResource)
			{
				StartCoroutine(this.AddResources2ToInterface(res2, givenResource2));
			}
		}
		
		// Cleared so a later call without a new harvest does not credit the same amount again.
		resourcesTag = string.Empty;
		givenResource = 0;
		
		if(!this.gameObject.name.Contains("Wizard"))
			this.IdleStop();
		
		StartCoroutine(CheckWorkerTrapped());
		
		InfoHolder.Instance.UpdateAvailableItem();
		UserInterface.Instance.CheckObjectiveIsDone();
		LevelEditor.Instance.CheckTotalWorkerAndWizard();
	}
	
	private IEnumerator AddResources2ToInterface(string resourcesName2, int resourceAmount)
	{
		yield return new WaitForSeconds(0.3f);
		
		UserInterface.Instance.AddResource(resourcesName2, resourceAmount, LevelEditor.Instance.workerHousePos, true);
	}
	
	/// <summary>
	/// Adjusts the target right before StoreAndDestroyResource. FlowerMana targets are released for
	/// reuse. For other targets: BigResource ones are released, Clear ones record their position, a
	/// target whose last unit this is (multiply 1, not BigGold) drops 1000 units, an Auto item asks
	/// its building to spawn the next one, and a trapped-worker check follows 0.5 s later.
	/// </summary>
	private void UpdatePath()
	{
		if(this.buttonProcessItem != null)
		{
			if(this.buttonProcessItem.tag.Contains("Resources"))
			{
				if(this.buttonProcessItem.name.Contains("FlowerMana"))
				{
					this.buttonProcessItem.GetComponent<BlockBehaviour>().isProcessing = false;
					this.buttonProcessItem.SetControlState(UIButton.CONTROL_STATE.NORMAL);
					this.buttonProcessItem.GetComponent<ResourceDummy>().processResourceSequence = 50;
				}
			}
			else
			{
				if(this.buttonProcessItem.tag.Contains("BigResource"))
				{
					this.buttonProcessItem.GetComponent<BlockBehaviour>().isProcessing = false;
					this.buttonProcessItem.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
				
				if(this.buttonProcessItem.tag == "Clear")
				{
					resourcesPos = this.buttonProcessItem.transform.position;
				}
				
				if(this.buttonProcessItem.GetComponent<BlockBehaviour>().multiply == 1 && !this.buttonProcessItem.name.Contains("BigGold"))
				{
					this.buttonProcessItem.transform.position = new Vector3(this.buttonProcessItem.transform.position.x,
						this.buttonProcessItem.transform.position.y - 1000f, this.buttonProcessItem.transform.position.z);
				}
				
				if(this.buttonProcessItem.name.Contains("Auto") && this.buttonProcessItem.GetComponent<SpawnItemBehavior>().refBuilding != null)
				{
					this.buttonProcessItem.GetComponent<SpawnItemBehavior>().refBuilding.BeginSpawnObj();
				}
				
				StartCoroutine("CheckWorkerTrapped");
			}
		}
	}
	
	/// <summary>
	/// Measures how far this character must walk to queue[idxCheck]: once computed, the path's node
	/// count goes to LevelEditor.StoreWorkerDistance. An out-of-range index, a missing node or an
	/// empty path stores nothing.
	/// </summary>
	public void CheckDistance(List<UIButton> queue, int idxCheck)
	{
		if(idxCheck < queue.Count)
		{
			Pathfinding.Node travelNode = AstarPath.active.GetNearest(queue[idxCheck].transform.position, Pathfinding.NNConstraint.Default).node;
			
			if (travelNode != null)
			{
				Pathfinding.Int3 posToWalk = travelNode.position;
				
				GetComponent<Seeker>().StartPath(GetComponent<AIPathMod>().GetFeetPosition(),
					new Vector3((float)posToWalk.x/1000f, (float)posToWalk.y/1000f, (float)posToWalk.z/1000f), this.AvailablePathCheck);
			}
		}
	}
	
	private void AvailablePathCheck(Pathfinding.Path p)
	{
		if (p.path.Count > 0)
		{
			LevelEditor.Instance.StoreWorkerDistance(this, p.path.Count);
		}
	}

	/// <summary>
	/// 0.2 s after a building job ends, the worker goes home unless helping and objectives are
	/// rechecked.
	/// </summary>
	private IEnumerator WaitBuildingSpawn()
	{
		yield return new WaitForSeconds(0.2f);
		if(!isHelping)
			GoBackToHouse();
		UserInterface.Instance.CheckObjectiveIsDone();
	}

	/// <summary>
	/// The repair particle is parented to this character's parent rather than to the character, so
	/// it is destroyed here explicitly.
	/// </summary>
	private void OnDestroy()
	{
		if(repairInstantiantePar != null)
		{
			Destroy(repairInstantiantePar.gameObject);
		}
	}
	#endregion
	
	#region Update
	/// <summary>
	/// Update function of this instance.
	/// </summary>
	public void Update()
	{
		// Idle state machine. 0 waits outside the editor for the UI to be at sequence 0 and
		// branches on charStatus: Idle goes to 100, Trapped to 300. 100 starts an idle walk for
		// plain workers once LevelEditor allows it, or parks in 400 after a win; goblins, witches
		// and wizards stay at 100. 200 waits for a path callback, trap timer or IdleStop to reset
		// it, leaving early only in the editor.
		switch(sequence)
		{
		case 0:
			if(GlobalDefines.Instance.GameStatus != GameStatus.Editor && UserInterface.Instance.sequence == 0)
			{
				if(this.charStatus == CharStatus.Idle)
				{
					sequence = 100;
				}
				else if(this.charStatus == CharStatus.Trapped)
				{
					sequence = 300;
				}
			}
			break;
		case 100:
			if(!this.gameObject.name.Contains("Goblin") && !this.gameObject.name.Contains("Witch") && !this.gameObject.name.Contains("Wizard"))
			{
				if(UserInterface.Instance.isWin == false)
				{
					if(LevelEditor.Instance.workerCanBeginIdle)
					{
						this.IdleCheckPath();
						sequence = (GlobalDefines.Instance.GameStatus == GameStatus.Editor ? 0 : 200);
					}
				}
				else
				{
					sequence = 400;
				}
			}
			break;
		case 200:
			if(GlobalDefines.Instance.GameStatus == GameStatus.Editor)
			{
				sequence = 0;
			}
			break;
		case 300:
			this.Trapped();
			sequence = (GlobalDefines.Instance.GameStatus == GameStatus.Editor ? 0 : 200);
			break;
		case 400:
			break;
		}
		
		// Single-worker job and wizard cure timer. State 100 fills progressBar by
		// timeProcessEachFrame times TimeBuildKeeper.deltaTime; once it reaches 1 the job is
		// completed and the state returns to 0.
		switch(processSequence)
		{
		case 0:
			//Idle
			break;
		case 100:
			progressBar.Value += timeProcessEachFrame * TimeBuildKeeper.deltaTime;
			
			if(progressBar.Value >= 1)
			{
				if(this.buttonProcessItem != null)
				{
					// On level 7, finishing an item at local x of at least 245 and z of at least
					// 228 sends the first troll under resourcesParent to (240, 0, 220).
					if(GlobalDefines.Instance.NowLevel == 7)
					{
						if(this.buttonProcessItem.transform.localPosition.x >= 245f)
						{
							if(this.buttonProcessItem.transform.localPosition.z >= 228f)
							{
								foreach(CharacterBehavior obj in LevelEditor.Instance.resourcesParent.GetComponentsInChildren<CharacterBehavior>())
								{
									if(obj.name.Contains("Troll"))
									{
										obj.GoToPosition(new Vector3(240, 0, 220));
										break;
									}
								}
							}
						}
					}
					
					// Objective children are retagged NotObjective so the objective check that
					// follows no longer counts this item; the AirShip skips the check.
					foreach(Transform trans in this.buttonProcessItem.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
					{
						if(trans.name.Contains("Objective"))
						{
							trans.tag = "NotObjective";
						}
					}
					
					if(this.buttonProcessItem.name != "AirShip")
					{
						UserInterface.Instance.CheckObjectiveIsDone();
					}
					
					if(this.buttonProcessItem.name.Contains("Road"))
					{
						UserInterface.Instance.AddAndCheckAchievement("12_Road_Maintenance", "TROPHY_ROAD_MAINTENANCE_INFO");
						UserInterface.Instance.AddAndCheckAchievement("13_No_Bumpy_Roads", "TROPHY_NO_BUMPY_ROADS_INFO");
					}
					
					// Poisoned and frozen targets are cleared by the wizard; everything else stops
					// its work effects and goes through WaitForAWhileToAnim to pay out.
					if(this.buttonProcessItem.tag.Contains("Poison"))
					{
						//Wizard still processing resources to clean.
						DisablePoison();
					}
					else if(this.buttonProcessItem.tag.Contains("Frozen"))
					{
						//Wizard still processing resources to clean.
						DisableFrozen();
					}
					else
					{
						if(repairInstantiantePar != null)
						{
							repairInstantiantePar.emit = false;
						}
						
						StopCoroutine("SpawnParticleWood");
						StopCoroutine("SpawnParticleStone");
						
						animationSfx.Stop();
						
						StartCoroutine("WaitForAWhileToAnim");
					}
				}
				else if(this.gameObject.name.Contains("Worker"))
				{
					// A worker whose target vanished mid-job goes Idle and still runs the
					// finishing coroutine, which with no target just sends it home.
					charStatus = CharStatus.Idle;
					
					if(repairInstantiantePar != null)
					{
						repairInstantiantePar.emit = false;
					}
					
					StopCoroutine("SpawnParticleWood");
					StopCoroutine("SpawnParticleStone");
					
					animationSfx.Stop();
					
					StartCoroutine("WaitForAWhileToAnim");
				}
				
				processSequence = 0;
			}
			break;
		}
		
		// Group and building work. 50 waits until something outside this switch sets 80, for
		// example LookTarget. 80 starts the job once the character has stopped; 100 fills the
		// target's own progress bar and completes the work.
		switch(processBuildingSequence)
		{
		case 0:
			//Idle
			break;
		case 50:
			break;
		case 80:
			if(!GetComponent<AIPathMod>().canMove) 
			{
				// A helper only joins in: it animates at the target with the matching tool and no
				// progress bar, returns to state 0, and is sent home when the main worker's job
				// completes.
				if(isHelping)
				{
					GetComponent<AIPathMod>().canMove = false;
					GetComponent<AIPathMod>().speed = UnityEngine.Random.Range(this.minDefaultIdleSpeed, this.maxDefaultIdleSpeed);
					GetComponentInChildren<ParticleEmitter>().emit = false;
					foreach (MeshRenderer tool in this.tool)
					{
						tool.enabled = false;
					}
					
					if(this.buttonProcessItem != null)
					{
						if(this.buttonProcessItem.name.Contains("BlockStone2"))
						{
							if(this.buttonProcessItem != null)
							{
								// BlockStone2 work faces the world origin rather than the block.
								transform.LookAt(Vector3.zero);
							}
						}
						else
						{
							if(this.buttonProcessItem != null)
							{
								transform.LookAt(this.buttonProcessItem.transform.position);
							}
						}
						
						if(this.buttonProcessItem.name.Contains("BlockStone2"))
						{
							foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
							{
								toolSkinned.enabled = toolSkinned.name.Contains("sickle");
							}
							
							animationSfx.Play("WorkStoneWorkerAnim");
							
							StartCoroutine("SpawnParticleStone");
							GetComponentInChildren<Animation>().Play("work");
						}
						else
						{
							foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
							{
								toolSkinned.enabled = toolSkinned.name.Contains("hammer");
							}
							
							animationSfx.Play("UpgradeBuildingAnim");
							GetComponentInChildren<Animation>().Play("repair_1");
						}
					}
					
					processBuildingSequence = 0;
					return;
				}
				else if(this.buttonProcessItem != null)
				{
					foreach (MeshRenderer tool in this.tool)
					{
						tool.enabled = false;
					}
					
					if(this.buttonProcessItem.name.Contains("BlockStone2"))
					{
						foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
						{
							toolSkinned.enabled = toolSkinned.name.Contains("sickle");
						}
						
						animationSfx.Play("WorkStoneWorkerAnim");
						
						StartCoroutine("SpawnParticleStone");
						GetComponentInChildren<Animation>().Play("work");
						
						if(this.buttonProcessItem != null)
						{
							transform.LookAt(Vector3.zero);
						}
						
						timeProcessBuilding = 12f;
					}
					else
					{
						foreach (SkinnedMeshRenderer toolSkinned in this.toolSkinned)
						{
							toolSkinned.enabled = toolSkinned.name.Contains("hammer");
						}
						
						animationSfx.Play(
							this.buttonProcessItem.name.Contains("CampVillian")
								? "HitCampVillian" : "UpgradeBuildingAnim"
						);
						
						if(repairInstantiantePar != null)
						{
							Destroy(repairInstantiantePar.gameObject);
						}
						
						repairInstantiantePar = Instantiate(LevelEditor.Instance.repairPar,
							this.buttonProcessItem.transform.position, Quaternion.identity) as ParticleEmitter;
						
						if(repairInstantiantePar != null)
						{
							repairInstantiantePar.name = LevelEditor.Instance.repairPar.name;
							repairInstantiantePar.transform.parent = transform.parent;
						}
						
						GetComponentInChildren<Animation>().Play("repair_1");
						
						if(this.buttonProcessItem.name.Contains("Tower") &&
							this.buttonProcessItem.name != "Tower")
						{
							this.buttonProcessItem.GetComponent<BuildingDummy>().radiusTower.Hide(true);
						}
						
						// Job lengths: 12 for BlockStone2 and AirShip1, 8 for other AirShips
						// (AirShip1 is tested first), 5 otherwise; with the rate formula the
						// building bar fills after deltas summing to that length.
						if(this.buttonProcessItem.gameObject.name.Contains("AirShip1"))
						{
							timeProcessBuilding = 12f;
						}
						else if(this.buttonProcessItem.gameObject.name.Contains("AirShip"))
						{
							timeProcessBuilding = 8f;
						}
						else
						{
							timeProcessBuilding = 5.0f;
						}
						
						Crash.Do(this.buttonProcessItem.gameObject, new Vector3(0, 0.3f, 0), timeProcessBuilding, 0.5f);
					}
					
					// The building bar is taken from the target's children, not from this
					// character.
					progressBarBuilding = this.buttonProcessItem.GetComponentInChildren<UIProgressBar>();
					progressBarBuilding.Value = 0;
					progressBarBuilding.Hide(false);
					timeProcessEachFrame = 1 / (timeProcessBuilding / Time.fixedDeltaTime) / Time.fixedDeltaTime;
					processBuildingSequence = 100;
				}
			}
			break;
		case 100:
			progressBarBuilding.Value += timeProcessEachFrame * TimeBuildKeeper.deltaTime;
			
			if(progressBarBuilding.Value >= 1)
			{
				animationSfx.Stop();
				
				if(this.buttonProcessItem != null)
				{
					if(!this.buttonProcessItem.name.Contains("BlockStone2"))
						AudioMaxi.PlaySFX(this.buttonProcessItem.name.Contains("CampVillian") ? "campVillianDestroyed" : "buildingComplete");
					this.buttonProcessItem.GetComponent<BoxCollider>().enabled = false;
					
					//Checker for building tutorial objective
					if(this.buttonProcessItem.tag == "Building")
					{
						// Objectives count this building as done when it was poisoned or this
						// upgrade reaches the maximum: with upgradedLevel 2 and maxUpgrade 3, 2 +
						// 1 equals 3.
						if(this.buttonProcessItem.GetComponent<BlockBehaviour>().poison == 1 ||
							(this.buttonProcessItem.GetComponent<BuildingDummy>().upgradedLevel+1) ==
							this.buttonProcessItem.GetComponent<BlockBehaviour>().maxUpgrade)
						{
							foreach(Transform trans in this.buttonProcessItem.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
							{
								if(trans.name.Contains("Objective"))
								{
									trans.tag = "NotObjective";
								}
							}
							
							if(this.buttonProcessItem.name != "AirShip")
							{
								UserInterface.Instance.CheckObjectiveIsDone();
							}
						}
					}
				}
				
				progressBarBuilding.Hide(true);
				if(this.buttonProcessItem != null)
				{
					// Destroying a villain camp marks every goblin whose startPosition lies within
					// 100 units for self-destruct, then puts a CampDestroyed prefab in the camp's
					// place.
					if(this.buttonProcessItem.name.Contains("CampVillian"))
					{
						UserInterface.Instance.AddAndCheckAchievement("18_No_Mercy", "TROPHY_NO_MERCY_INFO");
						
						foreach(CharacterBehavior goblin in LevelEditor.Instance.goblin)
						{
							if(Vector3.Distance(goblin.startPosition, this.buttonProcessItem.transform.position) < 100f &&
								goblin.processSeftDestructSequence == 0)
							{
								goblin.processSeftDestructSequence = 100;
							}
						}
						
						GameObject campDestroyed;
						campDestroyed = Instantiate(Resources.Load("LevelEditor/Building/CampDestroyed")) as GameObject;
						
						if (campDestroyed != null)
						{
							campDestroyed.name = "CampDestroyed";
							campDestroyed.transform.parent = this.buttonProcessItem.transform.parent;
							campDestroyed.transform.position = this.buttonProcessItem.transform.position;
							campDestroyed.GetComponentInChildren<UIButton>().transform.localScale = this.buttonProcessItem.transform.localScale;
						}
						
						Destroy(this.buttonProcessItem.gameObject);
					}
					else if(this.buttonProcessItem.tag == "Building")
					{
						//To return the star if building upgraded for achievements
						if(!this.buttonProcessItem.GetComponent<BuildingDummy>().isAlreadyAddToAchievementWhenUpgrade)
						{
							// Achievements are counted once per building, guarded by
							// isAlreadyAddToAchievementWhenUpgrade.
							UserInterface.Instance.AddAndCheckAchievement("1_Building_Enthusiast", "TROPHY_BUILDING_ENTHUSIAST_INFO");
							
							if(this.buttonProcessItem.name.Contains("Tower"))
							{
								UserInterface.Instance.AddAndCheckAchievement("19_Builder", "TROPHY_BUILDER_INFO");
							}
							
							this.buttonProcessItem.GetComponent<BuildingDummy>().isAlreadyAddToAchievementWhenUpgrade = true;
						}
						
						if(this.buttonProcessItem.GetComponent<BuildingDummy>() && this.buttonProcessItem.GetComponent<BuildingDummy>().refStar)
						{
							Destroy(this.buttonProcessItem.GetComponent<BuildingDummy>().refStar.gameObject);
						}
						
						LevelEditor.Instance.UpgradeBuilding(this.buttonProcessItem, false);
					}
					else
					{
						// Remaining targets set isDestroyBlockStone2 on LevelEditor, stop the
						// stone effects and are destroyed.
						LevelEditor.Instance.isDestroyBlockStone2 = true;
						
						StopCoroutine("SpawnParticleStone");
						animationSfx.Stop();
						
						Destroy(this.buttonProcessItem.gameObject);
					}
				}
				
				if(repairInstantiantePar != null)
				{
					repairInstantiantePar.emit = false;
				}
				
				StartCoroutine(WaitBuildingSpawn());
				
				processBuildingSequence = 0;
				
				// All helping workers in the level are released and sent home, since the shared
				// job is done.
				foreach(CharacterBehavior workerObj in LevelEditor.Instance.worker)
				{
					if(workerObj.isHelping)
					{
						workerObj.StopCoroutine("SpawnParticleStone");
						workerObj.animationSfx.Stop();
						
						workerObj.isHelping = false;
						workerObj.GoBackToHouse();
					}
				}
			}
			break;
		}
		
		// Self-destruct: after a nearby camp falls, the goblin waits until it is Idle again, for
		// example after EnemyReturned, then leaves the goblin list and is destroyed.
		switch(processSeftDestructSequence)
		{
		case 0:
			//Idle
			break;
		case 100:
			if(charStatus == CharStatus.Idle)
			{
				processSeftDestructSequence = 0;
				
				if(this.gameObject.name.Contains("Goblin"))
				{
					LevelEditor.Instance.goblin.Remove(GetComponent<CharacterBehavior>());
				}
				
				Destroy(this.gameObject);
			}
			break;
		}
		
		// Teleport wait for trapped characters: once LevelEditor enters teleport mode the
		// character is set Returning, the worker count is rebuilt, the outbound route is dropped
		// so BeginReturning uses the fresh path, and it heads home.
		switch(teleportSequence)
		{
		case 0:
			break;
		case 100:
			if(LevelEditor.Instance.isTeleportMode)
			{
				this.charStatus = CharStatus.Returning;
				GlobalDefines.Instance.HaveWorker = 0;
				
				foreach(CharacterBehavior workerAvail in LevelEditor.Instance.worker)
				{
					if(workerAvail.charStatus != CharStatus.Trapped)
					{
						GlobalDefines.Instance.HaveWorker += 1;
					}
				}
				
				this.previousPath = null;
				this.ReturningToHouse();
				
				teleportSequence = 0;
			}
			break;
		}
	}
	#endregion
}
