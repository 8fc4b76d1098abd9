using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievements popup opened from the main menu's Extra button: one label per achievement with its
/// trophy text, marked when earned.
/// </summary>
public class Extra : MonoBehaviour {
	public UIButton btnClose;
	public SpriteText[] achievementText;
	protected int sequence;
	// Use this for initialization
	void Start () {
		btnClose.SetValueChangedDelegate(new EZValueChangedDelegate(CloseExtra));
		
		btnClose.soundOnClick = SettingStructure.btnGlobal;
		btnClose.soundOnOver = SettingStructure.btnGlobal;
	}
	
	/// <summary>
	/// MainMenu spawns this below the screen at y -1000; it is moved to the centre before it
	/// scales in.
	/// </summary>
	void OnSpawned() {
		transform.position = new Vector3(0f, 0f, transform.position.z);
		ShowAchievements();
		SettingStructure.BringInObject(gameObject);
		sequence = 0;
	}
	
	/// <summary>
	/// Labels follow the save's order; "2_Food_Store" reads TROPHY_FOOD_STORE_INFO. Labels beyond
	/// the save's achievements stay empty.
	/// </summary>
	void ShowAchievements() {
		int idx = 0;
		foreach(KeyValuePair<string, int> entry in SaveStructure.achievement) {
			if(idx >= achievementText.Length)
				break;
			string name = entry.Key.Substring(entry.Key.IndexOf('_') + 1);
			string info = TextManager.GetText("TROPHY_" + name + "_INFO");
			achievementText[idx].Text = entry.Value == 1 ? info + " (earned)" : info;
			idx++;
		}
		for(; idx < achievementText.Length; idx++) {
			achievementText[idx].Text = string.Empty;
		}
	}
	
	void CloseExtra(IUIObject obj) {
		CloseExtra();
	}
	
	void CloseExtra() {
		SettingStructure.DismissObject(gameObject);
		sequence = 100;
	}
	
	// Update is called once per frame
	void Update () {
		switch (sequence) {
		case 0 :	//SHOW
			if (Input.GetKeyUp (KeyCode.Escape) && !UIManager.instance.blockInput) {
				CloseExtra();
			}
			break;
		case 100 :	//HIDE
			break;
		}
	}
}
