/*
 * Loads key/value lines from one text resource into a static table and looks up localized strings
 * in it. A line keyed LANGUAGE sets index, the column GetText reads, by matching
 * GlobalDefines.GameLanguage against that line's value; a result of 0 logs a warning.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class TextManager : MonoBehaviour {
	
	static Hashtable textTable;
	static int index;
	
	public static bool LoadLanguage (string filename)
	{
		string path = "Save The Prince";
		TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if(!textAsset)
		{
			Debug.LogError("[TextManager] " + path + " file not found.");
			return false;
		}
		
		// Each load clears the table, and a key repeated in the file makes Hashtable.Add throw.
		if(textTable == null) textTable = new Hashtable();
		textTable.Clear();
		
		StringReader sr = new StringReader(textAsset.text);
		string key = null;
		string val = null;
		string line;
		while((line = sr.ReadLine()) != null){
			key = Module.GetItemPos(line, 1);
			val = Module.CutText(line, 1);
			
			if (key == "LANGUAGE") 
			{
				index = Module.CheckItem(GlobalDefines.Instance.GameLanguage, val);
				if(index == 0) Debug.LogWarning ("Language Not Found, Set To Default");
			}
			
			if(key != null && val != null)
			{
				textTable.Add(key, val);
				val = null;
				key = null;
			}
		}
		sr.Close();
		
		return true;
	}
	
	/// <summary>
	/// Upper-cases the key and swaps in its non-empty row if one exists, otherwise keeps the key
	/// itself. It then takes column index and turns literal backslash-n into line breaks.
	/// </summary>
	public static string GetText(string key, bool whiteSpace = false)
	{
		key = key.ToUpper();
		if(key != null && textTable != null)
		{
			if(textTable.ContainsKey(key))
			{
				string row = (string)textTable[key];
				if(row.Length > 0)
					key = row;
			}
		}
		key = Module.GetItemPos(key, index, whiteSpace);
		key = key.Replace("\\n", "\n");
		
		return key;
	}

}
