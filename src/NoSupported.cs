/*
 * Notice whose OK button ends the application instead of dismissing the panel; spawning brings the
 * panel in.
 */
using UnityEngine;

public class NoSupported : MonoBehaviour {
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
		Application.Quit();
	}
}
