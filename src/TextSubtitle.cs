/*
 * LoadSubtitle parses the text resource at Movie/filename into a static table shared by all
 * callers, replacing its earlier contents. GetText returns column idx of a key's row, or of the
 * key itself when no non-empty row exists.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class TextSubtitle : MonoBehaviour
{
	static Hashtable _textTable;
	static int _index;
	
	public static bool LoadSubtitle(string filename)
	{
		string path = "Movie/" + filename;
		TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if(!textAsset)
		{
			Debug.LogError("[TextSubtitle] " + path + " file not found.");
			return false;
		}
		
		// A key repeated in the file makes Hashtable.Add throw.
		if(_textTable == null) _textTable = new Hashtable();
		_textTable.Clear();
		
		StringReader sr = new StringReader(textAsset.text);
		string key = null;
		string val = null;
		string line;
		while((line = sr.ReadLine()) != null){
			key = Module.GetItemPos(line, 1);
			val = Module.CutText(line, 1);
			
			if(key != null && val != null)
			{
				_textTable.Add(key, val);
				val = null;
				key = null;
			}
		}
		sr.Close();
		
		return true;
	}
	
	public static int GetCount()
	{
		return _textTable.Count;
	}
	
	public static string GetText(string key, int idx)
	{
		if(key != null && _textTable != null)
		{
			if(_textTable.ContainsKey(key))
			{
				string row = (string)_textTable[key];
				if(row.Length > 0)
					key = row;
			}
		}
		key = Module.GetItemPos(key, idx);
		
		return key;
	}
}
