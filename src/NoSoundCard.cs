/*
 * Notice panel with a background and an OK button; spawning brings it in and clicking OK dismisses
 * it.
 */
using UnityEngine;

public class NoSoundCard : MonoBehaviour {
public UIButton bgBtn;
public UIButton okBtn;
	
	// Use this for initialization
	void Start() {
        // Only okBtn gets a click handler; bgBtn is just unhidden.
        bgBtn.Hide(false);
        okBtn.Hide(false);

        okBtn.SetValueChangedDelegate(OKBtnClicked);
		
		okBtn.soundOnClick = SettingStructure.btnGlobal;
        okBtn.soundOnOver = SettingStructure.btnGlobal;
	}

    void OnSpawned() {
        SettingStructure.BringInObject(gameObject);
    }

    void OKBtnClicked(IUIObject obj) {
        SettingStructure.DismissObject(gameObject);
    }
}
