/*
 * Notice panel whose OK button asks UserInterface to show its click-to-start prompt and then
 * dismisses the panel.
 */
using UnityEngine;

public class Notification : MonoBehaviour {
public UIButton btnOK;
	
	// Use this for initialization
	void Start() {
        btnOK.SetValueChangedDelegate(ConfirmOK);
	}

    void OnSpawned() {
        SettingStructure.BringInObject(gameObject);
    }

    void ConfirmOK(IUIObject obj) {
        UserInterface.Instance.ShowClickToStart();
        SettingStructure.DismissObject(gameObject);
    }
}
