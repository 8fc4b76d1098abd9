/*
 * Drives the hover tooltip and the shortfall popup for one clickable board tile. Start hooks the
 * tile's button to SetOverItem and sets the tile's yield from its name. A hover that lasts half a
 * second spawns a pooled info panel. The panel's layout is picked by how many resources the tile
 * costs. Leaving the tile stops the delayed spawn and hides the panels, while NotEnough builds a
 * popup listing what the player lacks. All tiles share the InfoHolder singleton (infoGO,
 * needResources, objShow), so only one panel of each kind exists at a time, and resourceNeeded
 * must be rebuilt before any index-based HowMany helper reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Needs a UIButton on the same object, or on a child for Fairy objects. The tags Building,
/// Resources, Poison, Frozen and Mud, plus substrings of the object name, choose nearly every
/// branch below.
/// </summary>
public class BlockBehaviour : MonoBehaviour
{
	[HideInInspector]
	public bool isProcessing = false;
	[HideInInspector]
	public bool isMarkToFullMode = false;
	/// <summary>
	/// Costs per resource. A value above zero counts as a cost, and it is compared against the
	/// integers shown in the UserInterface value labels.
	/// </summary>
	[HideInInspector]
	public int foodNeeded = 0;
	[HideInInspector]
	public int goldNeeded = 0;
	[HideInInspector]
	public int woodNeeded = 0;
	[HideInInspector]
	public int stoneNeeded = 0;
	[HideInInspector]
	public int manaNeeded = 0;
	[HideInInspector]
	public int manaDefault = 0;
	/// <summary>
	/// Must be zero for a max-level tile to get the label-only tooltip in SetOverItem.
	/// </summary>
	[HideInInspector]
	public int poison = 0;
	[HideInInspector]
	public bool hidden = false;
	
	public int startLevel = 0;
	
	[HideInInspector]
	public int workerNeeded = 1;
	/// <summary>
	/// Yield shown in the tooltip. Start sets it from the name for resource tiles, and CallNow
	/// overwrites it for Worker tiles.
	/// </summary>
	[HideInInspector]
	public int gives = 1;
	[HideInInspector]
	public int gives2 = 1;
	[HideInInspector]
	public int setObjective = 0;
	/// <summary>
	/// Its invariant-culture digits are searched for in the hovered object's name. With maxUpgrade
	/// 3, a name containing "3" counts as fully upgraded.
	/// </summary>
	[HideInInspector]
	public int maxUpgrade = 1;
	/// <summary>
	/// Stays 1 unless SetMultiply finds the exact name BlockBigGold, which sets it to 4.
	/// </summary>
	[HideInInspector]
	public int multiply = 1;
	/// <summary>
	/// Hover latch: repeated MOVE events start a coroutine only once, and the MOVE_OFF cleanup runs
	/// only while it is set.
	/// </summary>
	[HideInInspector]
	public bool isOver = false;
	
	[HideInInspector] 
	public int workerWaitingCount = 0;
	
	/// <summary>
	/// Scratch list of resource names, rebuilt by both Calculate methods. Its order decides the
	/// numbered panel slots 1 to n that the index-based helpers fill.
	/// </summary>
	protected List<string> resourceNeeded = new List<string>();
	/// <summary>
	/// Time.time of the last PRESS, used to tell a long press from a tap.
	/// </summary>
	protected float timeElapsedWhenPressed;
	
	public void Start()
	{
		// For Fairy objects the button sits on a child. Only the first child UIButton whose name
		// contains "Button" gets the delegate, because the loop breaks after it.
		if(gameObject.name.Contains("Fairy"))
		{
			foreach(UIButton child in gameObject.GetComponentsInChildren<UIButton>())
			{
				if(child.name.Contains("Button"))
				{
					child.SetInputDelegate(SetOverItem);
					break;
				}
			}
		}
		else
		{
			// A missing UIButton here makes GetComponent return null and the call throw a
			// NullReferenceException.
			GetComponent<UIButton>().SetInputDelegate(SetOverItem);
		}
		
		// ManaFlowerCloseBase objects skip both branches and keep gives 1 and multiply 1.
		if(!gameObject.name.Contains("ManaFlowerCloseBase"))
		{
			if(gameObject.tag.Contains("Resources"))
			{
				// Names not matching any of these keep the default gives of 1.
				if(gameObject.name.Contains("BigFood"))
				{
					gives = 6;
				}
				else if(gameObject.name.Contains("SmallFood"))
				{
					gives = 3;
				}
				else if(gameObject.name.Contains("FlowerMana2"))
				{
					gives = 5;
				}
				else if(gameObject.name.Contains("FlowerMana"))
				{
					gives = 2;
				}
			}
			else
			{
				SetMultiply();
			}
		}
	}
	
	/// <summary>
	/// Gives the exact name BlockBigGold an enabled button and multiply 4. Any other name
	/// containing BigGold is only renamed and keeps multiply 1 until SetMultiply runs again.
	/// </summary>
	public void SetMultiply()
	{
		if(gameObject.name == "BlockBigGold")
		{
			this.gameObject.GetComponent<UIButton>().controlIsEnabled = true;
			multiply = 4;
		}
		else if(gameObject.name.Contains("BigGold"))
		{
			gameObject.name = "BlockBigGold";
		}
	}
	
	/// <summary>
	/// Decides whether a tile has any cost at all; workers are never counted. Poison and Frozen
	/// tiles look only at mana, Building tiles at everything except mana, and other tiles at all
	/// five. For example, a Building with manaNeeded 3 and no other cost returns false, so CallNow
	/// shows the cost-free panel.
	/// </summary>
	public bool IsNeedResources()
	{
		if(this.gameObject.tag.Contains("Poison") || this.gameObject.tag.Contains("Frozen"))
		{
			if(manaNeeded > 0)
			{
				return true;
			}
		}
		else if(this.gameObject.tag.Contains("Building"))
		{
			if(foodNeeded > 0 || goldNeeded > 0 || woodNeeded > 0 || stoneNeeded > 0)
			{
				return true;
			}
		}
		else
		{
			if(foodNeeded > 0 || goldNeeded > 0 || woodNeeded > 0 || stoneNeeded > 0 || manaNeeded > 0)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Lists every positive cost whether or not the player can pay it, in the order Food, Gold,
	/// Wood, Stone, Mana. CallNow uses the list to fill its tooltip slots.
	/// </summary>
	void CalculateResourceNeeded()
	{
		resourceNeeded.Clear();
		
		if(this.gameObject.tag == "Poison" || this.gameObject.tag.Contains("Frozen"))
		{
			if (manaNeeded > 0) resourceNeeded.Add("Mana");
		}
		else
		{
			if(foodNeeded > 0)
			{
				resourceNeeded.Add("Food");
			}
			if(goldNeeded > 0)
			{
				resourceNeeded.Add("Gold");
			}
			if(woodNeeded > 0)
			{
				resourceNeeded.Add("Wood");
			}
			if(stoneNeeded > 0)
			{
				resourceNeeded.Add("Stone");
			}
			if(!this.gameObject.tag.Contains("Building") && manaNeeded > 0) resourceNeeded.Add("Mana");
		}
	}
	
	/// <summary>
	/// A worker count above HaveWorker, or any cost above the matching label value, fails the
	/// check; mana is not checked. int.Parse throws a FormatException if a label's text is not an
	/// integer.
	/// </summary>
	public bool IsHaveAllResources()
	{
		if(workerNeeded > GlobalDefines.Instance.HaveWorker) return false;
		if(foodNeeded > int.Parse(UserInterface.Instance.foodValue.Text)) return false;
		if(goldNeeded > int.Parse(UserInterface.Instance.goldValue.Text)) return false;
		if(woodNeeded > int.Parse(UserInterface.Instance.woodValue.Text)) return false;
		if(stoneNeeded > int.Parse(UserInterface.Instance.stoneValue.Text)) return false;
		return true;
	}
	
	/// <summary>
	/// Lists only the shortfalls, then asks LevelEditor to blink them. For example, workerNeeded 2
	/// with one untrapped worker, and foodNeeded 5 against a food label of 3, gives ["Worker",
	/// "Food"].
	/// </summary>
	void CalculateResourceAndWorkerNeeded()
	{
		resourceNeeded.Clear();
		
		if(this.gameObject.tag.Contains("Poison") || this.gameObject.tag.Contains("Frozen"))
		{
			// On Poison or Frozen tiles the crew needed is wizards, compared against
			// GlobalDefines.HaveWizard rather than an untrapped count.
			if(workerNeeded > GlobalDefines.Instance.HaveWizard) resourceNeeded.Add("Wizard");
			if (manaNeeded > int.Parse(UserInterface.Instance.manaValue.Text)) resourceNeeded.Add("Mana");
		}
		else
		{
			if(workerNeeded > HowManyWorkerNotTrapped()) resourceNeeded.Add("Worker");		
			if(foodNeeded > int.Parse(UserInterface.Instance.foodValue.Text)) resourceNeeded.Add("Food");
			if(goldNeeded > int.Parse(UserInterface.Instance.goldValue.Text)) resourceNeeded.Add("Gold");
			if(woodNeeded > int.Parse(UserInterface.Instance.woodValue.Text)) resourceNeeded.Add("Wood");
			if(stoneNeeded > int.Parse(UserInterface.Instance.stoneValue.Text)) resourceNeeded.Add("Stone");
			// Mana counts as a shortfall on non-poison tiles only when the name contains Seller.
			if (this.gameObject.name.Contains("Seller"))
			{
				if (manaNeeded > int.Parse(UserInterface.Instance.manaValue.Text)) resourceNeeded.Add("Mana");
			}
		}
		
		LevelEditor.Instance.BlinkTarget(resourceNeeded);
	}
	
	/// <summary>
	/// Returns the cost for the name at that slot of resourceNeeded. Worker and Wizard both return
	/// workerNeeded, and any name not matched falls through to stoneNeeded. An index past the list
	/// end throws ArgumentOutOfRangeException.
	/// </summary>
	int HowManyResourceNeeded(int index)
	{
		if(resourceNeeded[index] == "Worker") return workerNeeded;
		if(resourceNeeded[index] == "Wizard") return workerNeeded;
		if(resourceNeeded[index] == "Food") return foodNeeded;
		if(resourceNeeded[index] == "Gold") return goldNeeded;
		if(resourceNeeded[index] == "Wood") return woodNeeded;
		if(resourceNeeded[index] == "Mana") return manaNeeded;
		return stoneNeeded;
	}
	
	/// <summary>
	/// Same lookup over a list supplied by the caller. An empty list returns -1, but a non-empty
	/// list with an out-of-range index still throws.
	/// </summary>
	public int HowManyResourceNeeded(List<string> resources, int index)
	{
		if(resources.Count < 1) return -1;
		if(resources[index] == "Worker") return workerNeeded;
		if(resources[index] == "Wizard") return workerNeeded;
		if(resources[index] == "Food") return foodNeeded;
		if(resources[index] == "Gold") return goldNeeded;
		if(resources[index] == "Wood") return woodNeeded;
		if(resources[index] == "Mana") return manaNeeded;
		return stoneNeeded;
	}
 
	/// <summary>
	/// Returns current stock for the name at that slot. Worker here means untrapped workers from
	/// HowManyWorkerNotTrapped, and the label-based values are parsed from the UI text.
	/// </summary>
	int HowManyResourceWeHave(int index)
	{
		if(resourceNeeded[index] == "Wizard") return GlobalDefines.Instance.HaveWizard;
		if(resourceNeeded[index] == "Worker") return HowManyWorkerNotTrapped();
		if(resourceNeeded[index] == "Food") return int.Parse(UserInterface.Instance.foodValue.Text);
		if(resourceNeeded[index] == "Gold") return int.Parse(UserInterface.Instance.goldValue.Text);
		if(resourceNeeded[index] == "Wood") return int.Parse(UserInterface.Instance.woodValue.Text);
		if(resourceNeeded[index] == "Mana") return int.Parse(UserInterface.Instance.manaValue.Text) ;
		return int.Parse(UserInterface.Instance.stoneValue.Text);
	}
	
	/// <summary>
	/// Caller-list form of the stock lookup. It returns -1 for an empty list and reads Worker from
	/// GlobalDefines.HaveWorker, not from the untrapped count.
	/// </summary>
	public int HowManyResourceWeHave(List<string> resources, int index)
	{
		if(resources.Count < 1) return -1;
		if(resources[index] == "Wizard") return GlobalDefines.Instance.HaveWizard;
		if(resources[index] == "Worker") return GlobalDefines.Instance.HaveWorker;
		if(resources[index] == "Food") return int.Parse(UserInterface.Instance.foodValue.Text);
		if(resources[index] == "Gold") return int.Parse(UserInterface.Instance.goldValue.Text);
		if(resources[index] == "Wood") return int.Parse(UserInterface.Instance.woodValue.Text);
		if(resources[index] == "Mana") return int.Parse(UserInterface.Instance.manaValue.Text) ;
		return int.Parse(UserInterface.Instance.stoneValue.Text);
	}
	
	/// <summary>
	/// Only tags exactly equal to Poison or Frozen count wizards. Every other tag counts workers;
	/// either way, characters whose status is Trapped are skipped.
	/// </summary>
	public int HowManyWorkerNotTrapped()
	{
		if(this.gameObject.tag == "Poison" || this.gameObject.tag == "Frozen") return LevelEditor.Instance.wizard.Count(eachWizard => eachWizard.charStatus != CharStatus.Trapped);
		return LevelEditor.Instance.worker.Count(eachWorker => eachWorker.charStatus != CharStatus.Trapped);
	}
	
	public int HowManyWorkerIdle()
	{
		return LevelEditor.Instance.worker.Count(eachWorker => eachWorker.charStatus == CharStatus.Idle);
	}

	/// <summary>
	/// Input delegate for the tile's UIButton. Because ptr is passed by ref, rewriting ptr.evt
	/// changes the event the button goes on to handle. Nothing happens while the game is in Editor
	/// status.
	/// </summary>
	void SetOverItem( ref POINTER_INFO ptr )
	{
		if(GlobalDefines.Instance.GameStatus != GameStatus.Editor)
		{
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				timeElapsedWhenPressed = Time.time;
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				// A tap released more than 0.3 seconds after its press is turned into NO_CHANGE,
				// so the button does not act on it. A press at 10.0 and a tap at 10.5 give 0.5 >
				// 0.3, so the tap is dropped and the stamp reset.
				if(Time.time - timeElapsedWhenPressed > 0.3f)
				{
					ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
					timeElapsedWhenPressed = 0;
				}
			}
		
			// MOVE starts the hover. The checks below test the hovered target's name but this
			// tile's own tag, which can differ for Fairy children.
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
			{		
				if(!isOver)
				{
					isOver = true;
					// Passing false shows the tile's building or resource timer while hovered.
					if(this.tag.Contains("Building"))
					{
						this.gameObject.GetComponent<BuildingDummy>().HideBuildingTimer(false);						
					}
					else if(this.tag.Contains("Resources"))
					{
						this.gameObject.GetComponent<ResourceDummy>().HideResourceTimer(false);					
					}
					
					// These cases get the name-only label: a max-level target that is neither
					// poisoned nor Frozen, mana wells, closed mana flower bases, jewels, and
					// trolls once trollStatus contains Clear.
					if(ptr.targetObj.name.Contains(maxUpgrade.ToString(CultureInfo.InvariantCulture)) && poison == 0 && ptr.targetObj.gameObject.tag != "Frozen")
					{						
						StartCoroutine("CallLabelOnly");
					}					
					else if(ptr.targetObj.name.Contains("ManaWell"))
					{
						StartCoroutine("CallLabelOnly");
					}
					else if(ptr.targetObj.name.Contains("ManaFlowerCloseBase"))
					{
						StartCoroutine("CallLabelOnly");
					}
					else if(ptr.targetObj.name.Contains("Jewel"))
					{
						StartCoroutine("CallLabelOnly");
					}
					else if(ptr.targetObj.name.Contains("Troll") && LevelEditor.Instance.trollStatus.Contains("Clear"))
					{
						StartCoroutine("CallLabelOnly");
					}
					else
					{
						// All other tiles get the full cost tooltip, except Mud tiles, which get
						// none.
						if(this.tag.Contains("Resources"))
						{
							// A Resources tile only gets a tooltip while processResourceSequence
							// is exactly 200.
							if(this.GetComponent<ResourceDummy>().processResourceSequence == 200)
							{
								StartCoroutine("CallNow");
							}
						}
						else if(!this.tag.Contains("Mud"))
						{
							StartCoroutine("CallNow");
						}
					}
				}
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
			{
				if(isOver)
				{
					if(this.tag.Contains("Building"))
					{
						this.gameObject.GetComponent<BuildingDummy>().HideBuildingTimer(true);
					}
					else if(this.tag.Contains("Resources"))
					{
						this.gameObject.GetComponent<ResourceDummy>().HideResourceTimer(true);
					}
					
					if(ptr.targetObj.name.Contains(maxUpgrade.ToString(CultureInfo.InvariantCulture)) && poison == 0 && ptr.targetObj.gameObject.tag != "Frozen")
					{
						StopCoroutine("CallLabelOnly");
					}
					else if(ptr.targetObj.name.Contains("ManaWell"))
					{
						StopCoroutine("CallLabelOnly");
					}
					else if(ptr.targetObj.name.Contains("ManaFlowerCloseBase"))
					{
						StopCoroutine("CallLabelOnly");
					}
					else if(ptr.targetObj.name.Contains("Jewel"))
					{
						StopCoroutine("CallLabelOnly");
					}
					else if(ptr.targetObj.name.Contains("Troll") && LevelEditor.Instance.trollStatus.Contains("Clear"))
					{
						StopCoroutine("CallLabelOnly");
					}
					else
					{
						if(this.tag.Contains("Resources"))
						{
							StopCoroutine("CallNow");
						}
						else if(!this.tag.Contains("Mud"))
						{
							StopCoroutine("CallNow");
						}
					}
					
					// The panels are shared through InfoHolder, so this hides whichever info or
					// shortfall panel is showing, even one spawned by another tile.
					if(InfoHolder.Instance.infoGO && InfoHolder.Instance.infoGO.gameObject.activeInHierarchy) 
					{
						InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().HideNow();
					}
					if(InfoHolder.Instance.needResources && InfoHolder.Instance.needResources.gameObject.activeInHierarchy) 
					{
						InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().HideNow();
					}
					
					isOver = false;				
				}		
			}
		}
	}
	
	/// <summary>
	/// Forced close from outside. It stops both delayed spawns and drops the info panel reference,
	/// but leaves the shortfall popup alone.
	/// </summary>
	public void CloseInfo()
	{
		StopCoroutine("CallNow");
		StopCoroutine("CallLabelOnly");
		if(InfoHolder.Instance.infoGO && InfoHolder.Instance.infoGO.gameObject.activeInHierarchy)
		{
			InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().HideNow();
			InfoHolder.Instance.infoGO = null;
		}
		
		isOver = false;	
	}
	
	/// <summary>
	/// After the half-second delay it clears any existing info or shortfall panel, then spawns
	/// template 0 and fills it with only this object's name. The position is the Leveling Camera's
	/// InverseTransformDirection of twice the tile position.
	/// </summary>
	IEnumerator CallLabelOnly()
	{
		yield return new WaitForSeconds(0.5f);
		if(InfoHolder.Instance.infoGO && InfoHolder.Instance.infoGO.gameObject.activeInHierarchy)
		{
			InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().HideNow();
			InfoHolder.Instance.infoGO = null;
		}
		if(InfoHolder.Instance.needResources && InfoHolder.Instance.needResources.gameObject.activeInHierarchy)
		{
			// Stopping by string only affects a HideNotEnoughResourcesNow coroutine started by
			// name on this same component.
			StopCoroutine("HideNotEnoughResourcesNow");
			InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().HideNow();
			InfoHolder.Instance.needResources = null;
		}
		
		InfoHolder.Instance.infoGO = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnInformationHolder[0] );
		if(InfoHolder.Instance.infoGO != null)
		{
			InfoHolder.Instance.infoGO.name = "InformationLabel";
			InfoHolder.Instance.infoGO.parent = UserInterface.Instance.transform;
			InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().InitLabelInfo(GameObject.FindGameObjectWithTag("Leveling Camera").transform.InverseTransformDirection(transform.position * 2), gameObject.name, GetComponent<UIButton>());
		}
	}
	
	/// <summary>
	/// Full tooltip. After the same half-second delay and cleanup as CallLabelOnly, it picks a
	/// template by the tile's cost count.
	/// </summary>
	IEnumerator CallNow()
	{
		yield return new WaitForSeconds(0.5f);
		if(InfoHolder.Instance.infoGO && InfoHolder.Instance.infoGO.gameObject.activeInHierarchy)
		{
			InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().HideNow();
			InfoHolder.Instance.infoGO = null;
		}
		if(InfoHolder.Instance.needResources && InfoHolder.Instance.needResources.gameObject.activeInHierarchy)
		{
			StopCoroutine("HideNotEnoughResourcesNow");
			InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().HideNow();
			InfoHolder.Instance.needResources = null;
		}
		// Worker tiles show one more than the current worker count. With 4 workers, gives becomes
		// 5.
		if(gameObject.name.Contains("Worker")) gives = GlobalDefines.Instance.HaveWorker + 1;
		
		// Tiles with no cost use template 1, which takes the worker requirement and
		// GlobalDefines.HaveWorker.
		if(!IsNeedResources())
		{
			InfoHolder.Instance.infoGO = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnInformationHolder[1] );
			if(InfoHolder.Instance.infoGO != null)
			{
				InfoHolder.Instance.infoGO.name = "InformationHolder1";
				InfoHolder.Instance.infoGO.parent = UserInterface.Instance.transform;
				InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().InitInfo1(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), gameObject.name, workerNeeded, GlobalDefines.Instance.HaveWorker, gameObject.name, gives, gives2, gameObject.tag, gameObject.GetComponent<UIButton>());
			}
		}
		else
		{
			// Here the template index is the cost count plus one, so 1 cost uses template 2 and 4
			// costs use template 5. With none of counts 1 to 4 matched, no panel is spawned.
			CalculateResourceNeeded();
			// Only tiles tagged exactly Building, which also need a BuildingDummy, use the
			// per-level yield table. The first name match wins in the order Wood, Wizard, Market,
			// House, Tower, Gold, Food, Stone. A House at upgradedLevel 1 shows 4, and levels
			// outside 0 to 2 keep gives.
			int upgradeGives = gives;
			if(tag == "Building")
			{
				int level = GetComponent<BuildingDummy>().upgradedLevel;
				if(gameObject.name.Contains("Wood"))
				{
					if(level == 0) upgradeGives = 3;
					else if(level == 1) upgradeGives = 5;
					else if(level == 2) upgradeGives = 8;
				}
				else if(gameObject.name.Contains("Wizard"))
				{
					if(level == 0) upgradeGives = 1;
					else if(level == 1) upgradeGives = 1;
					else if(level == 2) upgradeGives = 1;
				}
				else if(gameObject.name.Contains("Market"))
				{
					if(level == 0) upgradeGives = 1;
					else if(level == 1) upgradeGives = 1;
					else if(level == 2) upgradeGives = 1;
				}
				else if(gameObject.name.Contains("House"))
				{
					if(level == 0) upgradeGives = 2;
					else if(level == 1) upgradeGives = 4;
					else if(level == 2) upgradeGives = 8;
				}
				else if(gameObject.name.Contains("Tower"))
				{
					if(level == 0) upgradeGives = 1;
					else if(level == 1) upgradeGives = 1;
					else if(level == 2) upgradeGives = 1;
				}
				else if(gameObject.name.Contains("Gold"))
				{
					if(level == 0) upgradeGives = 2;
					else if(level == 1) upgradeGives = 4;
					else if(level == 2) upgradeGives = 6;
				}
				else if(gameObject.name.Contains("Food"))
				{
					if(level == 0) upgradeGives = 3;
					else if(level == 1) upgradeGives = 6;
					else if(level == 2) upgradeGives = 9;
				}
				else if(gameObject.name.Contains("Stone"))
				{
					if(level == 0) upgradeGives = 3;
					else if(level == 1) upgradeGives = 5;
					else if(level == 2) upgradeGives = 8;
				}
			}
			
			// The single-cost panel takes the bare resource name. The larger panels suffix each
			// name with its slot number, so Food and Gold become "Food1" and "Gold2".
			if(resourceNeeded.Count == 1)
			{
				InfoHolder.Instance.infoGO = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnInformationHolder[2] );
				if(InfoHolder.Instance.infoGO != null)
				{
					InfoHolder.Instance.infoGO.name = "InformationHolder2";
					InfoHolder.Instance.infoGO.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().InitInfo2(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), gameObject.name, workerNeeded, HowManyWorkerNotTrapped(), resourceNeeded[0], HowManyResourceNeeded(0), HowManyResourceWeHave(0), gameObject.name, upgradeGives, gives2, gameObject.tag, gameObject.GetComponent<UIButton>());
				}
			}
			else if(resourceNeeded.Count == 2)
			{
				InfoHolder.Instance.infoGO = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnInformationHolder[3] );
				if(InfoHolder.Instance.infoGO != null)
				{
					InfoHolder.Instance.infoGO.name = "InformationHolder3";
					InfoHolder.Instance.infoGO.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().InitInfo3(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), gameObject.name, workerNeeded, HowManyWorkerNotTrapped(), resourceNeeded[0] + "1", HowManyResourceNeeded(0), HowManyResourceWeHave(0), resourceNeeded[1] + "2", HowManyResourceNeeded(1), HowManyResourceWeHave(1), gameObject.name, upgradeGives, gives2, gameObject.tag, gameObject.GetComponent<UIButton>());
				}
			}
			else if(resourceNeeded.Count == 3)
			{
				InfoHolder.Instance.infoGO = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnInformationHolder[4] );
				if(InfoHolder.Instance.infoGO != null)
				{
					InfoHolder.Instance.infoGO.name = "InformationHolder4";
					InfoHolder.Instance.infoGO.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().InitInfo4(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), gameObject.name, workerNeeded, HowManyWorkerNotTrapped(), resourceNeeded[0] + "1", HowManyResourceNeeded(0), HowManyResourceWeHave(0), resourceNeeded[1] + "2", HowManyResourceNeeded(1), HowManyResourceWeHave(1), resourceNeeded[2] + "3", HowManyResourceNeeded(2), HowManyResourceWeHave(2), gameObject.name, upgradeGives, gives2, gameObject.tag, gameObject.GetComponent<UIButton>());
				}
			}
			else if(resourceNeeded.Count == 4)
			{
				InfoHolder.Instance.infoGO = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnInformationHolder[5] );
				if(InfoHolder.Instance.infoGO != null)
				{
					InfoHolder.Instance.infoGO.name = "InformationHolder5";
					InfoHolder.Instance.infoGO.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().InitInfo5(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), gameObject.name, workerNeeded, HowManyWorkerNotTrapped(), resourceNeeded[0] + "1", HowManyResourceNeeded(0), HowManyResourceWeHave(0), resourceNeeded[1] + "2", HowManyResourceNeeded(1), HowManyResourceWeHave(1), resourceNeeded[2] + "3", HowManyResourceNeeded(2), HowManyResourceWeHave(2), resourceNeeded[3] + "4", HowManyResourceNeeded(3), HowManyResourceWeHave(3), gameObject.name, upgradeGives, gives2, gameObject.tag, gameObject.GetComponent<UIButton>());
				}
			}
		}
	}
	
	/// <summary>
	/// Shows why an action cannot go ahead: it first hides the info panel and any earlier popup,
	/// then spawns a new one. Setting objShow to this tile lets OnDestroy and OnDespawned find the
	/// owner and remove it.
	/// </summary>
	public void NotEnough(bool pathIsBlocked)
	{
		if(InfoHolder.Instance.infoGO && InfoHolder.Instance.infoGO.gameObject.activeInHierarchy)
		{
			InfoHolder.Instance.infoGO.GetComponentInChildren<Information>().HideNow();
			InfoHolder.Instance.infoGO = null;
		}
		
		// Stopping here and again inside the branches below only reaches coroutines this component
		// started by that string name.
		StopCoroutine("HideNotEnoughResourcesNow");
		if(InfoHolder.Instance.needResources && InfoHolder.Instance.needResources.gameObject.activeInHierarchy)
		{
			InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().HideNow();	
			InfoHolder.Instance.objShow = null;
		}
		
		// A blocked path uses template 0 with no resource data.
		if(pathIsBlocked)
		{
			InfoHolder.Instance.needResources = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnNotEnoughHolder[0] );
			if(InfoHolder.Instance.needResources != null)
			{
				InfoHolder.Instance.needResources.name = "PathIsBlocked";
				InfoHolder.Instance.needResources.parent = UserInterface.Instance.transform;
				InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().InitInfo(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), gameObject.GetComponent<UIButton>());
			}
			
			InfoHolder.Instance.objShow = gameObject;
		}
		else
		{
			// Shortfall count n, from 1 to 5, picks template n. Each slot passes the stock before
			// the amount needed, the reverse of CallNow's order. With no shortfall nothing is
			// spawned and objShow stays as it was.
			CalculateResourceAndWorkerNeeded();
			if(resourceNeeded.Count == 1)
			{
				InfoHolder.Instance.needResources = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnNotEnoughHolder[1] );
				if(InfoHolder.Instance.needResources != null)
				{
					InfoHolder.Instance.needResources.name = "NotEnoughHolder1";
					InfoHolder.Instance.needResources.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().InitInfo1(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), resourceNeeded[0] + "1", HowManyResourceWeHave(0), HowManyResourceNeeded(0), gameObject.GetComponent<UIButton>());
				}
				InfoHolder.Instance.objShow = gameObject;
			}
			else if(resourceNeeded.Count == 2)
			{
				InfoHolder.Instance.needResources = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnNotEnoughHolder[2] );
				if(InfoHolder.Instance.needResources != null)
				{
					InfoHolder.Instance.needResources.name = "NotEnoughHolder2";
					InfoHolder.Instance.needResources.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().InitInfo2(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), resourceNeeded[0] + "1", HowManyResourceWeHave(0), HowManyResourceNeeded(0), resourceNeeded[1] + "2", HowManyResourceWeHave(1), HowManyResourceNeeded(1), gameObject.GetComponent<UIButton>());
				}
				InfoHolder.Instance.objShow = gameObject;
			}
			else if(resourceNeeded.Count == 3)
			{
				InfoHolder.Instance.needResources = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnNotEnoughHolder[3] );
				if(InfoHolder.Instance.needResources != null)
				{
					InfoHolder.Instance.needResources.name = "NotEnoughHolder3";
					InfoHolder.Instance.needResources.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().InitInfo3(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), resourceNeeded[0] + "1", HowManyResourceWeHave(0), HowManyResourceNeeded(0), resourceNeeded[1] + "2", HowManyResourceWeHave(1), HowManyResourceNeeded(1), resourceNeeded[2] + "3", HowManyResourceWeHave(2), HowManyResourceNeeded(2), gameObject.GetComponent<UIButton>());
				}
				InfoHolder.Instance.objShow = gameObject;
			}
			else if(resourceNeeded.Count == 4)
			{
				InfoHolder.Instance.needResources = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnNotEnoughHolder[4] );
				if(InfoHolder.Instance.needResources != null)
				{
					InfoHolder.Instance.needResources.name = "NotEnoughHolder4";
					InfoHolder.Instance.needResources.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().InitInfo4(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), resourceNeeded[0] + "1", HowManyResourceWeHave(0), HowManyResourceNeeded(0), resourceNeeded[1] + "2", HowManyResourceWeHave(1), HowManyResourceNeeded(1), resourceNeeded[2] + "3", HowManyResourceWeHave(2), HowManyResourceNeeded(2), resourceNeeded[3] + "4", HowManyResourceWeHave(3), HowManyResourceNeeded(3), gameObject.GetComponent<UIButton>());
				}
				InfoHolder.Instance.objShow = gameObject;
			}
			else if(resourceNeeded.Count == 5)
			{
				InfoHolder.Instance.needResources = PathologicalGames.PoolManager.Pools["PoolObject"].Spawn( UserInterface.Instance.spawnNotEnoughHolder[5] );
				if(InfoHolder.Instance.needResources != null)
				{
					InfoHolder.Instance.needResources.name = "NotEnoughHolder5";
					InfoHolder.Instance.needResources.parent = UserInterface.Instance.transform;
					InfoHolder.Instance.needResources.GetComponentInChildren<NotEnoughResources>().InitInfo5(GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<Camera>().transform.InverseTransformDirection(transform.position * 2), resourceNeeded[0] + "1", HowManyResourceWeHave(0), HowManyResourceNeeded(0), resourceNeeded[1] + "2", HowManyResourceWeHave(1), HowManyResourceNeeded(1), resourceNeeded[2] + "3", HowManyResourceWeHave(2), HowManyResourceNeeded(2), resourceNeeded[3] + "4", HowManyResourceWeHave(3), HowManyResourceNeeded(3), resourceNeeded[4] + "5", HowManyResourceWeHave(4), HowManyResourceNeeded(4), gameObject.GetComponent<UIButton>());
				}
				InfoHolder.Instance.objShow = gameObject;
			}
		}
	}

	/// <summary>
	/// Only the tile that owns the current popup removes it, so destroying other tiles leaves it in
	/// place.
	/// </summary>
	public void OnDestroy()
	{
		if(InfoHolder.Instance.objShow && InfoHolder.Instance.objShow == gameObject)
		{
			DestroyAll();
		}
	}
	
	/// <summary>
	/// Same cleanup as OnDestroy, but it also requires objShow to be active in the hierarchy.
	/// </summary>
	void OnDespawned()
	{
		if(InfoHolder.Instance.objShow && InfoHolder.Instance.objShow.gameObject.activeInHierarchy && InfoHolder.Instance.objShow == gameObject)
		{
			DestroyAll();
		}
	}
	
	/// <summary>
	/// Returns the shortfall popup to the PoolObject pool and clears both references. If the popup
	/// is already inactive, nothing changes and objShow keeps pointing at the tile.
	/// </summary>
	public void DestroyAll()
	{
		if(InfoHolder.Instance.needResources && InfoHolder.Instance.needResources.gameObject.activeInHierarchy)
		{
			InfoHolder.Instance.objShow = null;
			PathologicalGames.PoolManager.Pools["PoolObject"].Despawn(InfoHolder.Instance.needResources.transform);
			InfoHolder.Instance.needResources = null;
		}
	}
}
