using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class TextPowerUp : MonoBehaviour
{
	Hashtable _textTable;
	int _index;
	static TextPowerUp _instance;
	
	public void Start () {
		_instance = this;
	}
	
	public static TextPowerUp Instance
	{
		get { return _instance; }
	}
	
	IEnumerator LoadPowerUpData (string path) {
		if(_textTable == null) {
			_textTable = new Hashtable();
		}
		// The table is emptied before the 0.1 second wait, so lookups made during loading find no
		// rows.
		_textTable.Clear();
		
			yield return new WaitForSeconds(0.1f);
			if(GlobalDefines.Instance.GameIsRelease) {
				TextAsset textAsset = (Resources.Load(path, typeof(TextAsset)) as TextAsset);
				StringReader sr = new StringReader( textAsset.text );
				string key = null;
				string val = null;
				string line;
				while ((line = sr.ReadLine()) != null) {
						key = Module.GetItemPos(line, 1);
						val = Module.CutText(line, 1);
						
						if (key != null && val != null) {
							_textTable.Add(key, val);
							val = null;
							key = null;
						}
				}
				sr.Close();
			} else {
				WWW textAsset = new WWW ("file://" + Application.dataPath + "/StreamingAssets/" + path + ".txt");
				// The coroutine stays suspended here until the WWW read of the file URL completes.
				yield return textAsset;
				
				StringReader sr = new StringReader( textAsset.text );
				string key = null;
				string val = null;
				string line;
				while ((line = sr.ReadLine()) != null) {
						key = Module.GetItemPos(line, 1);
						val = Module.CutText(line, 1);
						
						if (key != null && val != null) {
							_textTable.Add(key, val);
							val = null;
							key = null;
						}
				}
				sr.Close();
			}
	}
	
	public void LoadPowerUpNow (string filename) {
		StartCoroutine (LoadPowerUpData (filename));
	}
	
	public bool LoadPowerUp(string filename)
	{
		string path = filename;
		TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if(!textAsset)
		{
			Debug.LogError("[TextSubtitle] " + path + " file not found.");
			return false;
		}
		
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
	
	public int GetCount()
	{
		return _textTable.Count;
	}
	
	/// <summary>
	/// A key with no row, or with an empty row, goes to Module.GetItemPos unchanged. This matches
	/// TextManager.GetText, but without upper-casing or line-break conversion.
	/// </summary>
	public string GetText(string key, int idx)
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
