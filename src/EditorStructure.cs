/*
 * Saves and restores one level's editor item list, resource defaults and timers, all held as
 * static state. Save writes two ES2 files under persistentDataPath: the item count, and one
 * delimited string built with Module.AddItem. That string holds 19 fields per item followed by 9
 * trailing values. Load reads from Resources TextAssets on mobile or in release, and from the ES2
 * files otherwise. It then reads the fields back by position with Module.GetItemPos in exactly the
 * same order. Both paths depend on GlobalDefines.Instance.NowLevel, so the level must be set
 * before either call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

public class EditorStructure : MonoBehaviour {

	public EditorStructure () {}
	
	public static List<Item> editor = new List<Item>();
	public static ResourcesDefaultValue resourceDefaultValue = new ResourcesDefaultValue();
	public static int timerLeft = 30;
	public static float goldTimer = 0.5f;
	public static float silverTimer = 0.3f;
	public static string timeForDayAndNight = "";
	
	protected static string path = "";
	protected static string fileName = "poslv";
	protected static string extensionFile = ".bytes";
	/// <summary>
	/// Once set false, nothing in this class sets it back to true for the rest of the run.
	/// </summary>
	protected static bool isEditorMode = true;
	
	public static void Save ()
	{
		// In a release build nothing is written at all.
		if(GlobalDefines.Instance.GameIsRelease)
		{
			isEditorMode = false;	
		}
		
		
		if(isEditorMode)
		{
			// Example with NowLevel 3: the base is persistentDataPath/Data/3/poslv3, so the count
			// file is poslv3Editor.Count.bytes.
			path=Application.persistentDataPath+"/Data/"+
				GlobalDefines.Instance.NowLevel+"/"+fileName+GlobalDefines.Instance.NowLevel;
			ES2.SaveRaw(Encoding.UTF8.GetBytes(editor.Count.ToString(CultureInfo.InvariantCulture)),
				path+"Editor.Count"+extensionFile);
		
			//Save the editor value
			string fields = "";
			// The order of these 19 fields must match Load exactly, because Load reads them by
			// position with no names or types stored.
			for(int i=0; i<editor.Count; i++)
			{
				fields = Module.AddItem(fields,editor[i].poison.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].give.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].give2.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].hidden.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].startLevel.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].maxUpgrade.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].name);
				fields = Module.AddItem(fields,editor[i].needFood.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].needGold.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].needMana.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].needStone.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].needWood.ToString(CultureInfo.InvariantCulture));
				// Enums are stored as their integer values, so reordering Part or CharStatus
				// members changes the meaning of saved data.
				fields = Module.AddItem(fields,((int)editor[i].part).ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,((int)editor[i].stat).ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].x.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].y.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].z.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].scaleX.ToString(CultureInfo.InvariantCulture));
				fields = Module.AddItem(fields,editor[i].setObjective.ToString(CultureInfo.InvariantCulture));
			}
		
			//Save the ResourceDefaultValue
			fields = Module.AddItem(fields, resourceDefaultValue.food.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields, resourceDefaultValue.gold.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields, resourceDefaultValue.mana.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields, resourceDefaultValue.stone.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields, resourceDefaultValue.wood.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields,timerLeft.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields,goldTimer.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields,silverTimer.ToString(CultureInfo.InvariantCulture));
			fields = Module.AddItem(fields,timeForDayAndNight);
	
			// Items and trailing values go into one file, while the count lives in a separate
			// file.
			ES2.SaveRaw(Encoding.UTF8.GetBytes(fields),path+"ResourcesBuildingAndTime"+extensionFile);
		}
	}
	
	public static void Load ()
	{
		//for mobile
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isEditorMode = false;
		}

		if(GlobalDefines.Instance.GameIsRelease)
		{
			isEditorMode = false;	
		}
		
		
		string fields = "";
		int counter = 1;
		int editorCount = 0;
		bool didLoad = false;
		if(!isEditorMode)
		{
			// No extension here, because Resources.Load takes a path relative to a Resources
			// folder without one.
			path="Data/"+GlobalDefines.Instance.NowLevel+"/"+fileName+GlobalDefines.Instance.NowLevel;

			// The list is cleared before the existence check, so a missing file leaves an empty
			// item list. The previous resource defaults and timers are kept.
			editor.Clear();
			TextAsset tempTextAsset = Resources.Load(path+"Editor.Count") as TextAsset;
			if(tempTextAsset)
			{
				editorCount = int.Parse(Encoding.UTF8.GetString(tempTextAsset.bytes));			
				// didLoad is set as soon as the count asset exists, whether or not this second
				// asset is found.
				tempTextAsset = Resources.Load(path+"ResourcesBuildingAndTime") as TextAsset;
				if(tempTextAsset != null)
				{
					fields = Encoding.UTF8.GetString(tempTextAsset.bytes);
				}
				didLoad = true;
			}
		}
		else
		{
			path=Application.persistentDataPath+"/Data/"+
				GlobalDefines.Instance.NowLevel+"/"+fileName+GlobalDefines.Instance.NowLevel;

			editor.Clear();
			// Only the count file's existence is checked before both files are read.
			if(ES2.Exists(path+"Editor.Count"+extensionFile))
			{
				editorCount = int.Parse(Encoding.UTF8.GetString(ES2.LoadRaw(path+"Editor.Count"+extensionFile)));
				fields = Encoding.UTF8.GetString(ES2.LoadRaw(path+"ResourcesBuildingAndTime"+extensionFile));
				didLoad = true;
			}
		}

		if(didLoad)
		{
			//Load Editor Content
			for(int i=0; i<editorCount; i++)
			{
				Item tempItem = new Item();
				tempItem.poison = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.give = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.give2 = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.hidden = bool.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.startLevel = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.maxUpgrade = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.name = Module.GetItemPos(fields, counter);
				counter++;
				tempItem.needFood = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.needGold = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.needMana = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.needStone = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.needWood = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.part = (Part)int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				tempItem.stat = (CharStatus)int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				// Floats are parsed with the invariant culture to match how Save formatted them.
				tempItem.x = float.Parse(Module.GetItemPos(fields, counter), CultureInfo.InvariantCulture);
				counter++;
				tempItem.y = float.Parse(Module.GetItemPos(fields, counter), CultureInfo.InvariantCulture);
				counter++;
				tempItem.z = float.Parse(Module.GetItemPos(fields, counter), CultureInfo.InvariantCulture);
				counter++;
				tempItem.scaleX = float.Parse(Module.GetItemPos(fields, counter), CultureInfo.InvariantCulture);
				counter++;
				tempItem.setObjective = int.Parse(Module.GetItemPos(fields, counter));
				counter++;
				
				editor.Add(tempItem);
			}
			
			//Load Resource Default Value
			resourceDefaultValue.food = int.Parse(Module.GetItemPos(fields, counter));
			counter++;
			resourceDefaultValue.gold = int.Parse(Module.GetItemPos(fields, counter));
			counter++;
			resourceDefaultValue.mana = int.Parse(Module.GetItemPos(fields, counter));
			counter++;
			resourceDefaultValue.stone = int.Parse(Module.GetItemPos(fields, counter));
			counter++;
			resourceDefaultValue.wood = int.Parse(Module.GetItemPos(fields, counter));
			counter++;
			timerLeft = int.Parse(Module.GetItemPos(fields, counter));
			counter++;
			goldTimer = float.Parse(Module.GetItemPos(fields, counter), CultureInfo.InvariantCulture);
			counter++;
			silverTimer = float.Parse(Module.GetItemPos(fields, counter), CultureInfo.InvariantCulture);
			counter++;
			// The ninth and last trailing value, taken as raw text.
			timeForDayAndNight = Module.GetItemPos(fields, counter);
		}
	}
}
