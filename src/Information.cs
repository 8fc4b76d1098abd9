/*
 * Drives a pooled popup panel that describes a clicked map object: the worker and resource costs
 * it needs, what it gives, and the action label for it. When the pool spawns an instance,
 * OnSpawned resets its text colours, hides all but the BG backgrounds and reparents the panel root
 * under the user interface. One InitInfo method, chosen by how many resources the object needs, or
 * InitLabelInfo then fills it in. Each InitInfo method normalises the item names, shows the
 * matching backgrounds, places and labels the panel through SetStringText, and starts a small
 * bounce. From then on LateUpdate recolours the need values every frame until HideNow returns the
 * panel to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using System.Globalization;

/// <summary>
/// Expects to sit one level below the pooled root, because transform.parent is what gets
/// reparented, positioned and despawned.
/// </summary>
public class Information : MonoBehaviour
{
	/// <summary>
	/// Holds 0 while idle and 100 once SetStringText has run; LateUpdate recolours the need values
	/// only while it is 100.
	/// </summary>
	protected int sequence;
	
	/// <summary>
	/// Handle for the bounce started at the end of each Init method; HideNow stops it, so an Init
	/// method must have run before HideNow.
	/// </summary>
	protected AnimatePosition objectMove;
	
	/// <summary>
	/// BlockBehaviour on the clicked button, set by the InitInfo methods and read every frame by
	/// LateUpdate to recompute the red or black need colours.
	/// </summary>
	protected BlockBehaviour objRef;
	
	/// <summary>
	/// Duration in seconds of the 15-unit elastic bounce.
	/// </summary>
	protected float timeToMove = 0.5f;
	
	/// <summary>
	/// Background buttons, matched only by substrings of their GameObject names, such as "BG",
	/// "worker", "wizard", a resource name, or "5" for the second give slot.
	/// </summary>
	public List<UIButton> bgAll;
	/// <summary>
	/// Text labels, also matched only by name substrings, such as ObjectNameText, ValueNeed1Text to
	/// ValueNeed5Text, ValueGive1Text and ValueGive2Text.
	/// </summary>
	public List<SpriteText> textAll;
	
	/// <summary>
	/// Read from ValueNeed1Text in OnSpawned and applied to every label by SetStringText, so
	/// OnSpawned must run before any Init method.
	/// </summary>
	[HideInInspector]
	public Color defautTextColor;
	
	/// <summary>
	/// Ordered names of the resources the object costs. Position i pairs with label
	/// ValueNeed(i+2)Text in LateUpdate.
	/// </summary>
	protected List<string> resourceNeeded = new List<string>();
	
	/// <summary>
	/// Sentinel meaning no ClearNameText was found. Otherwise it holds that label's parent position
	/// as laid out in the prefab.
	/// </summary>
	protected Vector3 oriPos = new Vector3(0f, -1000f, 0f);

	/// <summary>
	/// Records where the ClearNameText group sits before SetStringText shifts it.
	/// </summary>
	public void Awake()
	{
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ClearNameText"))
			{
				oriPos = _txt.transform.parent.localPosition;
				break;
			}
		}
	}
	
	/// <summary>
	/// Pool spawn callback. It resets the panel from whatever state a previous use left behind.
	/// </summary>
	private void OnSpawned()
	{
		// SetStringText lowers the ClearNameText group by 15 on each call for some tags. Restoring
		// it here keeps a reused pooled panel from drifting further down each time it is spawned.
		if(oriPos != (new Vector3(0f, -1000f, 0f)))
		{
			foreach(SpriteText _txt in textAll)
			{
				if(_txt.name.Contains("ClearNameText"))
				{
					_txt.transform.parent.localPosition = oriPos;
					break;
				}
			}
		}
		
		foreach(UIButton _obj in bgAll)
		{
			// Passes true for every button whose name lacks "BG", so only the backgrounds stay
			// visible; the Init methods then unhide the icons they need.
			_obj.Hide(!_obj.name.Contains("BG"));
		}
		
		foreach(SpriteText _txt in textAll)
		{
			_txt.SetColor(new Color(0.2509804f, 0.16470589f, 0f, 1f));
			// ValueGive2Text starts hidden; the InitInfo methods show it again only for WoodStone
			// and StoneGold items.
			_txt.Hide(_txt.name.Contains("ValueGive2Text"));
		}
		
		// Moves the panel root, not this object, under the UI and puts it at z = 10, the same
		// depth SetPosObj uses.
		transform.parent.transform.parent = UserInterface.Instance.transform;
		transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, 10f);
		
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ValueNeed1Text"))
			{
				// Runs after the brown SetColor above, so the captured default is the colour this
				// spawn just applied.
				defautTextColor = _txt.Color;
			}
			
			// Forces every label fully opaque while keeping its RGB.
			_txt.SetColor(new Color(_txt.color.r,_txt.color.g,_txt.color.b, 1f));
		}
		
		// Keeps LateUpdate idle until an InitInfo method reaches SetStringText.
		sequence = 0;
	}
	
	/// <summary>
	/// Simple label variant. It sets only the name text, and it never calls SetStringText or sets
	/// objRef, so sequence stays 0 and no live recolouring happens.
	/// </summary>
	public void InitLabelInfo(Vector3 pos, string itemName, UIButton obj)
	{
		SetPosObj(pos, obj);
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ObjectNameText"))
			{
				// Picks the lookup key from the raw item name. For example, "Troll" gives
				// "TROLL_STAGE_7_INFO", a name containing "Jewel" gets "_INFO" appended, and
				// anything else gets "_BUILDING_INFO".
				if(itemName.Contains("ManaFlowerCloseBase"))
				{
					_txt.Text = TextManager.GetText("MANAFLOWER_ONLY_OPEN_AT_NIGHT");
				}
				else if(itemName.Contains("Troll"))
				{
					_txt.Text = TextManager.GetText(itemName.ToUpper() + "_STAGE_7_INFO");
				}
				else if(itemName.Contains("Jewel"))
				{
					_txt.Text = TextManager.GetText(itemName.ToUpper() + "_INFO");
				}
				else
				{
					_txt.Text = TextManager.GetText(itemName.ToUpper() + "_BUILDING_INFO");
				}
			}
		}
		
		// Animates upward by 15 units relative to its current position, with an elastic ease over
		// timeToMove.
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0f, 15f, 0f), EZAnimation.elasticOut, timeToMove, 0f, null, null);
	}
	
	/// <summary>
	/// Rebuilds resourceNeeded from the object's cost fields. Example: food 0, gold 10, wood 5 and
	/// stone 0 on a non-Poison object give ["Gold", "Wood"], so ValueNeed2Text tracks gold and
	/// ValueNeed3Text tracks wood.
	/// </summary>
	private void CalculateResourceNeeded(BlockBehaviour obj)
	{
		resourceNeeded.Clear();
		// An object tagged exactly "Poison", or with any tag containing "Frozen", can only cost
		// mana. Its other cost fields are ignored.
		if(obj.gameObject.tag == "Poison" || obj.gameObject.tag.Contains("Frozen"))
		{
			if(obj.manaNeeded > 0)
				resourceNeeded.Add("Mana");
		}
		else
		{
			// The fixed order Food, Gold, Wood, Stone, Mana decides which ValueNeed label each
			// resource lands on, so reordering these checks changes the label mapping.
			if(obj.foodNeeded > 0)
				resourceNeeded.Add("Food");
			
			if(obj.goldNeeded > 0)
				resourceNeeded.Add("Gold");
			
			if(obj.woodNeeded > 0)
				resourceNeeded.Add("Wood");
			
			if(obj.stoneNeeded > 0)
				resourceNeeded.Add("Stone");
			
			// Mana counts as a cost only when the tag does not contain "Building".
			if(!obj.gameObject.tag.Contains("Building") && obj.manaNeeded > 0)
				resourceNeeded.Add("Mana");
		}
	}
	
	/// <summary>
	/// Variant for objects that need workers only. The order of steps is: compute costs, normalise
	/// names, show backgrounds, label and position through SetStringText, write the values, then
	/// bounce.
	/// </summary>
	public void InitInfo1(Vector3 pos, string itemName, int totalWorker, int haveWorker, string giveItem, int totalGive, int totalGive2, string tagName, UIButton obj)
	{
		// Also feeds the per-frame checks in LateUpdate.
		objRef = obj.GetComponent<BlockBehaviour>();
		CalculateResourceNeeded(objRef);
		
		// Removes the first six or five characters, the length of "Direct" or "Block". For
		// example, "BlockBigTree" becomes "BigTree", and the size step below turns it into "Tree".
		if(itemName.Contains("Direct"))
			itemName = itemName.Substring(6);
		else if(itemName.Contains("Block"))
			itemName = itemName.Substring(5);
		
		if(giveItem.Contains("Direct"))
			giveItem = giveItem.Substring(6);
		else if(giveItem.Contains("Block"))
			giveItem = giveItem.Substring(5);
		
		// Removes a size or "Flower" prefix by length in the same way, so the name matches the
		// text keys built below.
		if(itemName.Contains("Big"))
			itemName = itemName.Substring(3);
		else if(itemName.Contains("Small"))
			itemName = itemName.Substring(5);
		else if(itemName.Contains("Flower"))
			itemName = itemName.Substring(6);
		
		if(giveItem.Contains("Big"))
			giveItem = giveItem.Substring(3);
		else if(giveItem.Contains("Small"))
			giveItem = giveItem.Substring(5);
		else if(giveItem.Contains("Flower"))
			giveItem = giveItem.Substring(6);
		
		// Removes "Auto" and "Theft" prefixes from the give item, four and five characters.
		if(giveItem.Contains("Auto"))
			giveItem = giveItem.Substring(4);
		
		if (giveItem.Contains("Theft"))
			giveItem = giveItem.Substring(5);
		
		
		// Renames House to Gold and Rock to Stone, so giveItem matches a background name
		// containing that resource.
		if(giveItem.Contains("House"))
			giveItem = giveItem.Replace("House","Gold");
		
		if(giveItem.Contains("Rock"))
			giveItem = giveItem.Replace("Rock","Stone");
		
		string giveItem2 = giveItem;
		
		// Dual-yield objects show two give icons. giveItem2 keeps the second resource, for example
		// "WoodStone".Substring(4) gives "Stone", which matches the backgrounds named with "5".
		// giveItem becomes the first resource.
		if(itemName.Contains("WoodStone"))
		{
			giveItem2 = giveItem2.Substring(4);
			giveItem = "Wood";
		}
		else if(itemName.Contains("StoneGold"))
		{
			giveItem2 = giveItem2.Substring(5);
			giveItem = "Stone";
		}
		
		// Case-sensitive name matching: give icons are matched with capitalised names such as
		// "Gold", and need icons elsewhere with lower-case ones.
		foreach(UIButton _obj in bgAll)
		{
			if(_obj.name.Contains("worker"))
			{
				_obj.Hide(false);
			}
			
			if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
			{
				// Shows the second-slot background, whose name contains "5", only for dual-yield
				// items, and only the one for giveItem2.
				if(_obj.name.Contains("5") && _obj.name.Contains(giveItem2))
				{
					_obj.Hide(false);
				}
			}
				
			// Shows the first give icon; backgrounds with "5" are excluded so that the second slot
			// is not shown for the first resource.
			if(_obj.name.Contains(giveItem) && !_obj.name.Contains("5"))
			{
				_obj.Hide(false);
			}
		}
		
		// Must run before the value loop: it resets every label to defautTextColor, so the red set
		// below would otherwise be overwritten.
		SetStringText(tagName, pos, obj);
	
	
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ObjectNameText"))
			{
				// The "_BUILDING_INFO" suffix is used only when the tag is exactly "Building";
				// every other tag gets "_INFO".
				_txt.Text = (tagName == "Building") ? TextManager.GetText(itemName.ToUpper() + "_BUILDING_INFO") : TextManager.GetText(itemName.ToUpper() + "_INFO");
			}
			else if(_txt.name.Contains("ValueNeed1Text"))
			{
				// Both branches show the same number; only the colour differs. LateUpdate
				// recomputes the colour every frame afterwards.
				if(haveWorker < totalWorker)
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueGive1Text"))
			{
				_txt.Text = totalGive.ToString(CultureInfo.InvariantCulture);
				
				// Clear, Fairy and EnemyBuilding objects show no give value.
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);
			}
			else if(_txt.name.Contains("ValueGive2Text"))
			{
				_txt.Text = totalGive2.ToString(CultureInfo.InvariantCulture);
				
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);

				// Runs after the hide above, so dual-yield items always show the second give
				// value, even for the hiding tags.
				if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
					_txt.Hide(false);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0f, 15f, 0f), EZAnimation.elasticOut, timeToMove, 0f, null, null);
	
	}
	
	/// <summary>
	/// Variant for one extra resource beyond workers, with Poison and Frozen tags using the wizard
	/// background instead of workers.
	/// </summary>
	public void InitInfo2(Vector3 pos, string itemName, int totalWorker, int haveWorker, string resource1, int totalResource, int haveResource, string giveItem, int totalGive, int totalGive2, string tagName, UIButton obj)
	{
		objRef = obj.GetComponent<BlockBehaviour>();
		CalculateResourceNeeded(objRef);
		
		if(itemName.Contains("Direct"))
			itemName = itemName.Substring(6);
		else if(itemName.Contains("Block"))
			itemName = itemName.Substring(5);
		
		if(giveItem.Contains("Direct"))
			giveItem = giveItem.Substring(6);
		else if(giveItem.Contains("Block"))
			giveItem = giveItem.Substring(5);
		
		// Removes the first six characters whenever "Spawn" appears in the give item.
		if(giveItem.Contains("Spawn"))
			giveItem = giveItem.Substring(6);
		
		if(itemName.Contains("Big"))
			itemName = itemName.Substring(3);
		else if(itemName.Contains("Small"))
			itemName = itemName.Substring(5);
		else if(itemName.Contains("Flower"))
			itemName = itemName.Substring(6);
		
		if(giveItem.Contains("Big"))
			giveItem = giveItem.Substring(3);
		else if(giveItem.Contains("Small"))
			giveItem = giveItem.Substring(5);
		else if(giveItem.Contains("Flower"))
			giveItem = giveItem.Substring(6);
		
		if(giveItem.Contains("House"))
			giveItem = giveItem.Replace("House","Gold");
		
		if(giveItem.Contains("Rock"))
			giveItem = giveItem.Replace("Rock","Stone");
		
		// Maps seller button names to the plain resource name used by the background names.
		if(giveItem.Contains("SellerButtonStone"))
			giveItem = giveItem.Replace("SellerButtonStone","Stone");
		
		if(giveItem.Contains("SellerButtonGold"))
			giveItem = giveItem.Replace("SellerButtonGold","Gold");
		
		if(giveItem.Contains("SellerButtonWood"))
			giveItem = giveItem.Replace("SellerButtonWood","Wood");
		
		if(giveItem.Contains("SellerButtonFood"))
			giveItem = giveItem.Replace("SellerButtonFood","Food");
		
		string giveItem2 = giveItem;
		
		if(itemName.Contains("WoodStone"))
		{
			giveItem2 = giveItem2.Substring(4);
			giveItem = "Wood";
		}
		else if(itemName.Contains("StoneGold"))
		{
			giveItem2 = giveItem2.Substring(5);
			giveItem = "Stone";
		}
		
		foreach(UIButton _obj in bgAll)
		{
			// Poison and Frozen tags show only the wizard and the needed-resource backgrounds; no
			// worker or give icons are shown.
			if(tagName.Contains("Poison") || tagName.Contains("Frozen"))
			{
				if(_obj.name.Contains("wizard"))
				{
					_obj.Hide(false);
				}
				
				// Lower-casing the resource name matches the need-icon backgrounds and not the
				// capitalised give icons.
				if(_obj.name.Contains(resource1.ToLower()))
				{
					_obj.Hide(false);
				}
			}
			else
			{
				if(_obj.name.Contains("worker"))
				{
					_obj.Hide(false);
				}
				
				if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
				{
					if(_obj.name.Contains("5") && _obj.name.Contains(giveItem2))
					{
						_obj.Hide(false);
					}
				}
				
				if(_obj.name.Contains(giveItem) && !_obj.name.Contains("5"))
				{
					_obj.Hide(false);
				}
				
				if(_obj.name.Contains(resource1.ToLower()))
				{
					_obj.Hide(false);
				}
			}
		}
		
		SetStringText(tagName, pos, obj);
	
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ObjectNameText"))
			{
				if(tagName == "Building")
				{
					_txt.Text = TextManager.GetText(itemName.ToUpper() + "_BUILDING_INFO");
				}
				else
				{
					// Poison and Frozen objects use the "_BUILDING_INFO" key like buildings.
					if(tagName == "Poison" || tagName.Contains("Frozen"))
						_txt.Text = TextManager.GetText(itemName.ToUpper() + "_BUILDING_INFO");
					else
						_txt.Text = TextManager.GetText(itemName.ToUpper() + "_INFO");
				}
			}
			else if(_txt.name.Contains("ValueNeed1Text"))
			{
				if(haveWorker < totalWorker)
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed2Text"))
			{
				// ValueNeed2Text carries the single extra resource; its count also appears in
				// resourceNeeded at index 0 for LateUpdate.
				if(haveResource < totalResource)
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueGive1Text"))
			{
				_txt.Text = totalGive.ToString(CultureInfo.InvariantCulture);
				
				// This variant also hides the first give value for Poison and Frozen tags.
				if (tagName == "Clear" || tagName == "Poison" || tagName == "Fairy" || tagName.Contains("Frozen") || tagName == "EnemyBuilding")
					_txt.Hide(true);
				
				// Airships tagged Building show no give value.
				if(tagName == "Building" && obj.name.Contains("AirShip"))
					_txt.Hide(true);
			}
			else if(_txt.name.Contains("ValueGive2Text"))
			{
				_txt.Text = totalGive2.ToString(CultureInfo.InvariantCulture);
				
				if (tagName == "Clear" || tagName == "Poison" || tagName == "Fairy" || tagName.Contains("Frozen") || tagName == "EnemyBuilding")
					_txt.Hide(true);

				if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
					_txt.Hide(false);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0f, 15f, 0f), EZAnimation.elasticOut, timeToMove, 0f, null, null);
	
	}
	
	/// <summary>
	/// Variant for two resources beyond workers, filling ValueNeed2Text and ValueNeed3Text.
	/// </summary>
	public void InitInfo3(Vector3 pos, string itemName, int totalWorker, int haveWorker, string resource1, int totalResource, int haveResource, string resource2,int totalResource2, int haveResource2, string giveItem, int totalGive, int totalGive2, string tagName, UIButton obj)
	{
		objRef = obj.GetComponent<BlockBehaviour>();
		CalculateResourceNeeded(objRef);
		
		if(itemName.Contains("Direct"))
			itemName = itemName.Substring(6);
		else if(itemName.Contains("Block"))
			itemName = itemName.Substring(5);
		
		if(giveItem.Contains("Direct"))
			giveItem = giveItem.Substring(6);
		else if(giveItem.Contains("Block"))
			giveItem = giveItem.Substring(5);
		
		if(itemName.Contains("Big"))
			itemName = itemName.Substring(3);
		else if(itemName.Contains("Small"))
			itemName = itemName.Substring(5);
		else if(itemName.Contains("Flower"))
			itemName = itemName.Substring(6);
		
		if(giveItem.Contains("Big"))
			giveItem = giveItem.Substring(3);
		else if(giveItem.Contains("Small"))
			giveItem = giveItem.Substring(5);
		else if(giveItem.Contains("Flower"))
			giveItem = giveItem.Substring(6);
		
		if(giveItem.Contains("House"))
			giveItem = giveItem.Replace("House","Gold");
		
		if(giveItem.Contains("Rock"))
			giveItem = giveItem.Replace("Rock","Stone");
		
		if(giveItem.Contains("SellerButtonStone"))
			giveItem = giveItem.Replace("SellerButtonStone","Stone");
		
		if(giveItem.Contains("SellerButtonGold"))
			giveItem = giveItem.Replace("SellerButtonGold","Gold");
		
		if(giveItem.Contains("SellerButtonWood"))
			giveItem = giveItem.Replace("SellerButtonWood","Wood");
		
		if(giveItem.Contains("SellerButtonFood"))
			giveItem = giveItem.Replace("SellerButtonFood","Food");
		
		string giveItem2 = giveItem;
		
		if(itemName.Contains("WoodStone"))
		{
			giveItem2 = giveItem2.Substring(4);
			giveItem = "Wood";
		}
		else if(itemName.Contains("StoneGold"))
		{
			giveItem2 = giveItem2.Substring(5);
			giveItem = "Stone";
		}
		
		foreach(UIButton _obj in bgAll)
		{
			if(_obj.name.Contains("worker"))
			{
				_obj.Hide(false);
			}
			
			if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
			{
				if(_obj.name.Contains("5") && _obj.name.Contains(giveItem2))
				{
					_obj.Hide(false);
				}
			}
			
			// This is an else-if chain, so a background whose name matches the give item is never
			// tested against the resource names. A "5" background that contains giveItem falls
			// through to those tests.
			if(_obj.name.Contains(giveItem) && !_obj.name.Contains("5"))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource1.ToLower()))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource2.ToLower()))
			{
				_obj.Hide(false);
			}
		}
		
		SetStringText(tagName, pos, obj);
	
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ObjectNameText"))
			{
				_txt.Text = (tagName == "Building") ? TextManager.GetText(itemName.ToUpper() + "_BUILDING_INFO") : TextManager.GetText(itemName.ToUpper() + "_INFO");
			}
			else if(_txt.name.Contains("ValueNeed1Text"))
			{
				if(haveWorker < totalWorker)
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed2Text"))
			{
				if(haveResource < totalResource)
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed3Text"))
			{
				// The second resource feeds ValueNeed3Text, one label after the first resource.
				if(haveResource2 < totalResource2)
				{
					_txt.Text = totalResource2.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource2.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueGive1Text"))
			{
				_txt.Text = totalGive.ToString(CultureInfo.InvariantCulture);
				
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);
				
				// An airship tagged Building also hides its give value here.
				if(tagName == "Building" && obj.name.Contains("AirShip"))
					_txt.Hide(true);
			}
			else if(_txt.name.Contains("ValueGive2Text"))
			{
				_txt.Text = totalGive2.ToString(CultureInfo.InvariantCulture);
				
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);

				if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
					_txt.Hide(false);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0f, 15f, 0f), EZAnimation.elasticOut, timeToMove, 0f, null, null);
	
	}
	
	/// <summary>
	/// Variant for three resources beyond workers, filling ValueNeed2Text to ValueNeed4Text.
	/// </summary>
	public void InitInfo4(Vector3 pos, string itemName, int totalWorker, int haveWorker, string resource1, int totalResource, int haveResource, string resource2,int totalResource2, int haveResource2, string resource3,int totalResource3, int haveResource3, string giveItem, int totalGive, int totalGive2, string tagName, UIButton obj)
	{
		objRef = obj.GetComponent<BlockBehaviour>();
		CalculateResourceNeeded(objRef);
		
		if(itemName.Contains("Direct"))
			itemName = itemName.Substring(6);
		else if(itemName.Contains("Block"))
			itemName = itemName.Substring(5);
		
		if(giveItem.Contains("Direct"))
			giveItem = giveItem.Substring(6);
		else if(giveItem.Contains("Block"))
			giveItem = giveItem.Substring(5);
		
		if(itemName.Contains("Big"))
			itemName = itemName.Substring(3);
		else if(itemName.Contains("Small"))
			itemName = itemName.Substring(5);
		else if(itemName.Contains("Flower"))
			itemName = itemName.Substring(6);
		
		if(giveItem.Contains("Big"))
			giveItem = giveItem.Substring(3);
		else if(giveItem.Contains("Small"))
			giveItem = giveItem.Substring(5);
		else if(giveItem.Contains("Flower"))
			giveItem = giveItem.Substring(6);
		
		if(giveItem.Contains("House"))
			giveItem = giveItem.Replace("House","Gold");
		
		if(giveItem.Contains("Rock"))
			giveItem = giveItem.Replace("Rock","Stone");
		
		if(giveItem.Contains("SellerButtonStone"))
			giveItem = giveItem.Replace("SellerButtonStone","Stone");
		
		if(giveItem.Contains("SellerButtonGold"))
			giveItem = giveItem.Replace("SellerButtonGold","Gold");
		
		if(giveItem.Contains("SellerButtonWood"))
			giveItem = giveItem.Replace("SellerButtonWood","Wood");
		
		if(giveItem.Contains("SellerButtonFood"))
			giveItem = giveItem.Replace("SellerButtonFood","Food");
		
		string giveItem2 = giveItem;
		
		if(itemName.Contains("WoodStone"))
		{
			giveItem2 = giveItem2.Substring(4);
			giveItem = "Wood";
		}
		else if(itemName.Contains("StoneGold"))
		{
			giveItem2 = giveItem2.Substring(5);
			giveItem = "Stone";
		}
		
		foreach(UIButton _obj in bgAll)
		{
			if(_obj.name.Contains("worker"))
			{
				_obj.Hide(false);
			}
			
			if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
			{
				if(_obj.name.Contains("5") && _obj.name.Contains(giveItem2))
				{
					_obj.Hide(false);
				}
			}
			
			if(_obj.name.Contains(giveItem) && !_obj.name.Contains("5"))
			{
				// For an object whose name contains "BlockStone2", the give icon stays hidden.
				// Because of the else-if chain, that button also skips the resource-name checks
				// below.
				if(!objRef.name.Contains("BlockStone2"))
				{
					_obj.Hide(false);
				}
			}
			else if(_obj.name.Contains(resource1.ToLower()))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource2.ToLower()))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource3.ToLower()))
			{
				_obj.Hide(false);
			}
		}
		
		SetStringText(tagName, pos, obj);
	
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ObjectNameText"))
			{
				_txt.Text = (tagName == "Building") ? TextManager.GetText(itemName.ToUpper() + "_BUILDING_INFO") : TextManager.GetText(itemName.ToUpper() + "_INFO");
			}
			else if(_txt.name.Contains("ValueNeed1Text"))
			{
				if(haveWorker < totalWorker)
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed2Text"))
			{
				if(haveResource < totalResource)
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed3Text"))
			{
				if(haveResource2 < totalResource2)
				{
					_txt.Text = totalResource2.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource2.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed4Text"))
			{
				// The third resource feeds ValueNeed4Text.
				if(haveResource3 < totalResource3)
				{
					_txt.Text = totalResource3.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource3.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueGive1Text"))
			{
				_txt.Text = totalGive.ToString(CultureInfo.InvariantCulture);
				
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);
				
				if(tagName == "Building" && obj.name.Contains("AirShip"))
					_txt.Hide(true);
			}
			else if(_txt.name.Contains("ValueGive2Text"))
			{
				_txt.Text = totalGive2.ToString(CultureInfo.InvariantCulture);
				
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);

				if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
					_txt.Hide(false);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0f, 15f, 0f), EZAnimation.elasticOut, timeToMove, 0f, null, null);
	}
	
	/// <summary>
	/// Variant for four resources beyond workers, filling ValueNeed2Text to ValueNeed5Text.
	/// </summary>
	public void InitInfo5(Vector3 pos, string itemName, int totalWorker, int haveWorker, string resource1, int totalResource, int haveResource, string resource2,int totalResource2, int haveResource2, string resource3,int totalResource3, int haveResource3, string resource4, int totalResource4, int haveResource4, string giveItem, int totalGive, int totalGive2, string tagName, UIButton obj)
	{
		objRef = obj.GetComponent<BlockBehaviour>();
		CalculateResourceNeeded(objRef);
		
		if(itemName.Contains("Direct"))
			itemName = itemName.Substring(6);
		else if(itemName.Contains("Block"))
			itemName = itemName.Substring(5);
		
		if(giveItem.Contains("Direct"))
			giveItem = giveItem.Substring(6);
		else if(giveItem.Contains("Block"))
			giveItem = giveItem.Substring(5);
		
		if(itemName.Contains("Big"))
			itemName = itemName.Substring(3);
		else if(itemName.Contains("Small"))
			itemName = itemName.Substring(5);
		else if(itemName.Contains("Flower"))
			itemName = itemName.Substring(6);
		
		if(giveItem.Contains("Big"))
			giveItem = giveItem.Substring(3);
		else if(giveItem.Contains("Small"))
			giveItem = giveItem.Substring(5);
		else if(giveItem.Contains("Flower"))
			giveItem = giveItem.Substring(6);
		
		if(giveItem.Contains("House"))
			giveItem = giveItem.Replace("House","Gold");
		
		if(giveItem.Contains("Rock"))
			giveItem = giveItem.Replace("Rock","Stone");
		
		if(giveItem.Contains("SellerButtonStone"))
			giveItem = giveItem.Replace("SellerButtonStone","Stone");
		
		if(giveItem.Contains("SellerButtonGold"))
			giveItem = giveItem.Replace("SellerButtonGold","Gold");
		
		if(giveItem.Contains("SellerButtonWood"))
			giveItem = giveItem.Replace("SellerButtonWood","Wood");
		
		if(giveItem.Contains("SellerButtonFood"))
			giveItem = giveItem.Replace("SellerButtonFood","Food");
		
		string giveItem2 = giveItem;
		
		if(itemName.Contains("WoodStone"))
		{
			giveItem2 = giveItem2.Substring(4);
			giveItem = "Wood";
		}
		else if(itemName.Contains("StoneGold"))
		{
			giveItem2 = giveItem2.Substring(5);
			giveItem = "Stone";
		}
		
		foreach(UIButton _obj in bgAll)
		{
			if(_obj.name.Contains("worker"))
			{
				_obj.Hide(false);
			}
			
			if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
			{
				if(_obj.name.Contains("5") && _obj.name.Contains(giveItem2))
				{
					_obj.Hide(false);
				}
			}
			
			if(_obj.name.Contains(giveItem) && !_obj.name.Contains("5"))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource1.ToLower()))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource2.ToLower()))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource3.ToLower()))
			{
				_obj.Hide(false);
			}
			else if(_obj.name.Contains(resource4.ToLower()))
			{
				_obj.Hide(false);
			}
		}
		
		SetStringText(tagName, pos, obj);
	
		foreach(SpriteText _txt in textAll)
		{
			if(_txt.name.Contains("ObjectNameText"))
			{
				_txt.Text = (tagName == "Building") ? TextManager.GetText(itemName.ToUpper() + "_BUILDING_INFO") : TextManager.GetText(itemName.ToUpper() + "_INFO");
			}
			else if(_txt.name.Contains("ValueNeed1Text"))
			{
				if(haveWorker < totalWorker)
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalWorker.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed2Text"))
			{
				if(haveResource < totalResource)
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed3Text"))
			{
				if(haveResource2 < totalResource2)
				{
					_txt.Text = totalResource2.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource2.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed4Text"))
			{
				if(haveResource3 < totalResource3)
				{
					_txt.Text = totalResource3.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource3.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueNeed5Text"))
			{
				// The fourth resource feeds ValueNeed5Text, which matches resourceNeeded index 3
				// in LateUpdate.
				if(haveResource4 < totalResource4)
				{
					_txt.Text = totalResource4.ToString(CultureInfo.InvariantCulture);
					_txt.SetColor(Color.red);
				}
				else
				{
					_txt.Text = totalResource4.ToString(CultureInfo.InvariantCulture);
				}
			}
			else if(_txt.name.Contains("ValueGive1Text"))
			{
				_txt.Text = totalGive.ToString(CultureInfo.InvariantCulture);
				
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);
				
				if(tagName == "Building" && obj.name.Contains("AirShip"))
					_txt.Hide(true);
				
				// Only this variant also hides the first give value for towers tagged Building.
				if(tagName == "Building" && obj.name.Contains("Tower"))
					_txt.Hide(true);
			}
			else if(_txt.name.Contains("ValueGive2Text"))
			{
				_txt.Text = totalGive2.ToString(CultureInfo.InvariantCulture);
				
				if(tagName == "Clear" || tagName == "Fairy" || tagName == "EnemyBuilding")
					_txt.Hide(true);

				if(itemName.Contains("WoodStone") || itemName.Contains("StoneGold"))
					_txt.Hide(false);
			}
		}
		
		objectMove = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0f, 15f, 0f), EZAnimation.elasticOut, timeToMove, 0f, null, null);
	}
	
	/// <summary>
	/// Places the panel root near the object and keeps it off the screen edges horizontally.
	/// </summary>
	private void SetPosObj(Vector3 pos, UIButton obj)
	{
		int x = 0;
		
		// Compares the mouse position in screen pixels. Within 100 pixels of the left or right
		// edge, the panel is pushed 200 units inward.
		if(Input.mousePosition.x < 100)
		{
			x = 200;
		}
		else if(Input.mousePosition.x > (Screen.width - 100))
		{
			x = -200;
		}
		
		// Example: pos.y = 0 with height 100 gives 0 + 50 + 80 = 130, which is below 140, so a
		// non-building panel goes to y = 130. If pos.y = 20, the sum is 150, so the panel goes to
		// y = 20 - 50 - 10 = -40 instead.
		if(pos.y + obj.height / 2 + 80 < 140)
		{
			transform.parent.localPosition = obj.tag.Contains("Building") ? new Vector3(pos.x + x - (obj.width / 2 + 45), pos.y + obj.height / 2 + 50, 10f) : new Vector3(pos.x + x - 75, pos.y + obj.height / 2 + 80, 10f);
		}
		else
		{
			transform.parent.localPosition = new Vector3(pos.x + x - 75, pos.y - obj.height / 2 - 10, 10f);
		}
		
		// Towers get an extra 80 on y after either placement.
		if(obj.name.Contains("Tower"))
				transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y + 80, transform.parent.localPosition.z);
	}
	
	/// <summary>
	/// Positions the panel, writes the action labels for the tag, and arms LateUpdate. Each
	/// InitInfo method calls it once, between showing backgrounds and writing values.
	/// </summary>
	private void SetStringText(string tagName, Vector3 pos, UIButton obj)
	{
		SetPosObj(pos, obj);
		foreach(SpriteText _txt in textAll)
		{
			// Clears any red left from a previous use, before the InitInfo caller recolours the
			// values.
			_txt.SetColor(defautTextColor);
			
			// string button label
			if(_txt.name.Contains("NeedNameText"))
			{
				// When tagName is "Building", the inner test against "BuildingUpgrade" is true, so
				// the key is UPGRADE_BUILDING; every other tag gets GATHER.
				_txt.Text = (tagName == "Building") ? TextManager.GetText((tagName != "BuildingUpgrade") ? "UPGRADE_BUILDING" : "BUILD_BUILDING") : TextManager.GetText("GATHER");
			}
			else if(_txt.name.Contains("ClearNameText"))
			{
				if(tagName != "Building")
				{
					// EnemyBuilding gets DESTROY_BUILDING, Fairy and Seller get TRADE, and any
					// other tag gets CLEAR.
					if(tagName == "EnemyBuilding")
					{
						_txt.Text = TextManager.GetText("DESTROY_BUILDING");
					}
					else if(tagName == "Fairy")
					{
						_txt.Text = TextManager.GetText("TRADE");
					}
					else if(tagName == "Seller")
					{
						_txt.Text = TextManager.GetText("TRADE");
					}
					else
					{
						_txt.Text = TextManager.GetText("CLEAR");
					}
					
					// Lowers the group by 15 for the tags whose give section is hidden. OnSpawned
					// undoes this, because each call adds another 15.
					if(tagName == "Clear" || tagName == "Poison" || tagName == "Fairy" || tagName.Contains("Frozen") || tagName == "EnemyBuilding")
					{	
						_txt.transform.parent.transform.localPosition = new Vector3(_txt.transform.parent.transform.localPosition.x, _txt.transform.parent.transform.localPosition.y - 15f, _txt.transform.parent.transform.localPosition.z);
					}
				}
				else
				{
					_txt.Text = TextManager.GetText((tagName != "BuildingUpgrade") ? "UPGRADE_BUILDING" : "BUILD_BUILDING");
					
					// Airships and towers tagged Building also lose their give section, so their
					// label group is lowered by 15 too.
					if((tagName == "Building" && obj.name.Contains("AirShip"))
						||(tagName == "Building" && obj.name.Contains("Tower")))
						_txt.transform.parent.transform.localPosition = new Vector3(_txt.transform.parent.transform.localPosition.x, _txt.transform.parent.transform.localPosition.y - 15f, _txt.transform.parent.transform.localPosition.z);
				}
			}
			else if(_txt.name.Contains("GiveNameText"))
			{
				// The give heading is hidden for the same tags and buildings whose give values the
				// InitInfo methods hide.
				if(tagName != "Building")
				{
					_txt.Text = TextManager.GetText("GIVE");
					
					if(tagName == "Clear" || tagName == "Poison" || tagName == "Fairy" || tagName.Contains("Frozen") || tagName == "EnemyBuilding")
						_txt.Hide(true);
				}
				else
				{
					_txt.Text = TextManager.GetText("BUILDING_GIVE");
					if(tagName == "Building" && obj.name.Contains("AirShip"))
						_txt.Hide(true);
					
					if(tagName == "Building" && obj.name.Contains("Tower"))
						_txt.Hide(true);
				}
			}
		}
		
		
		// Enables the per-frame recolouring in LateUpdate.
		sequence = 100;
	}
	
	/// <summary>
	/// Tears the panel down. It needs objectMove from an earlier Init call, and returns the root to
	/// the "PoolObject" pool.
	/// </summary>
	public void HideNow()
	{
		objectMove.Stop();
		PoolManager.Pools["PoolObject"].Despawn(transform.parent);
		// Clears the shared reference so the holder no longer points at a despawned panel.
		InfoHolder.Instance.infoGO = null;	
		sequence = 0;
	}
	
	/// <summary>
	/// While sequence is 100, recolours every need value each frame, so costs turn red or black as
	/// the player's counts change. The colour used is black, not defautTextColor.
	/// </summary>
	void LateUpdate()
	{
		switch(sequence)
		{
			
		case 100:
			foreach(SpriteText _txt in textAll)
			{
				if(_txt.name.Contains("ValueNeed1Text"))
				{
					if(objRef != null)
					{
						// Poison and Frozen objects compare the needed workers against the wizard
						// count. Other objects compare against the count reported by
						// HowManyWorkerNotTrapped.
						if(objRef.gameObject.tag.Contains("Poison") || objRef.gameObject.tag.Contains("Frozen"))
						{
							_txt.SetColor((objRef.workerNeeded > GlobalDefines.Instance.HaveWizard) ? Color.red : (new Color(0f,0f,0f, 1f)));
						}
						else
						{
							_txt.SetColor((objRef.workerNeeded > objRef.HowManyWorkerNotTrapped()) ? Color.red : (new Color(0f,0f,0f, 1f)));
						}
					}	
					else
					{
						_txt.SetColor(new Color(0f,0f,0f, 1f));
					}
				}
				else if(_txt.name.Contains("ValueNeed2Text"))
				{
					// Index 0 of resourceNeeded belongs to ValueNeed2Text, index 1 to
					// ValueNeed3Text, and so on up to ValueNeed5Text. With a null objRef the label
					// is black.
					_txt.SetColor(((objRef != null) && (objRef.HowManyResourceWeHave(resourceNeeded, 0) < objRef.HowManyResourceNeeded(resourceNeeded, 0))) ? Color.red : (new Color(0f,0f,0f, 1f)));
				}
				else if(_txt.name.Contains("ValueNeed3Text"))
				{
					_txt.SetColor(((objRef != null) && (objRef.HowManyResourceWeHave(resourceNeeded, 1) < objRef.HowManyResourceNeeded(resourceNeeded, 1))) ? Color.red : (new Color(0f,0f,0f, 1f)));
				}
				else if(_txt.name.Contains("ValueNeed4Text"))
				{
					_txt.SetColor(((objRef != null) && (objRef.HowManyResourceWeHave(resourceNeeded, 2) < objRef.HowManyResourceNeeded(resourceNeeded, 2))) ? Color.red : (new Color(0f,0f,0f, 1f)));
				}
				else if(_txt.name.Contains("ValueNeed5Text"))
				{
					_txt.SetColor(((objRef != null) && (objRef.HowManyResourceWeHave(resourceNeeded, 3) < objRef.HowManyResourceNeeded(resourceNeeded, 3))) ? Color.red : (new Color(0f,0f,0f, 1f)));
				}
				
			}
			break;
		}
	}
}
