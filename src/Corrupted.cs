/*
 * Dialog with a single OK button that uses the global button sound and dismisses its own
 * GameObject when clicked.
 */
using UnityEngine;

public class Corrupted : MonoBehaviour {
	public UIButton btnOK;
	// Use this for initialization
	void Start () {
		btnOK.soundOnClick = SettingStructure.btnGlobal;
		btnOK.soundOnOver = SettingStructure.btnGlobal;
		
		btnOK.SetValueChangedDelegate(new EZValueChangedDelegate(ConfirmOK));
	}
	
	void OnSpawned() {
		SettingStructure.BringInObject(gameObject);
	}
	
	void ConfirmOK(IUIObject obj) {
		SettingStructure.DismissObject(gameObject);
	}
}
