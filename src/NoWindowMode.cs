/*
 * Notice panel whose OK button dismisses it; spawning brings it in.
 */
using UnityEngine;

public class NoWindowMode : MonoBehaviour {
public UIButton bgBtn;
public UIButton okBtn;
	
	// Use this for initialization
	void Start() {
        okBtn.SetValueChangedDelegate(ResetFullScreen);

        okBtn.soundOnClick = SettingStructure.btnGlobal;
        okBtn.soundOnOver = SettingStructure.btnGlobal;
    }

    void OnSpawned() {
        SettingStructure.BringInObject(gameObject);
    }

    void ResetFullScreen(IUIObject obj) {
        // A panel whose name contains "AltEnt" also clears the global IsShowNoWindowModeAltEnt
        // flag before it closes.
        if (gameObject.name.Contains("AltEnt")) {
            GlobalDefines.Instance.IsShowNoWindowModeAltEnt = false;
        }
        SettingStructure.DismissObject(gameObject);
    }
}
