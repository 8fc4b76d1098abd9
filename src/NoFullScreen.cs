/*
 * Shows a one-button notice: Start wires the OK button and its sounds, spawning brings the panel
 * in, and clicking OK dismisses it.
 */
using UnityEngine;

public class NoFullScreen : MonoBehaviour {
public UIButton btnOK;
	
	// Use this for initialization
	void Start() {
        btnOK.SetValueChangedDelegate(ConfirmOK);

        btnOK.soundOnClick = SettingStructure.btnGlobal;
        btnOK.soundOnOver = SettingStructure.btnGlobal;
    }

    void OnSpawned() {
        SettingStructure.BringInObject(gameObject);
	}
	
	void ConfirmOK(IUIObject obj) {	
		SettingStructure.DismissObject(gameObject);
	}
}
