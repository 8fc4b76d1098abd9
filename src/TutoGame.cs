/*
 * A yes/no prompt about the tutorial that sets the hourglass time scale to 0 when spawned. Yes
 * shows tutorial page 1 and dismisses the prompt. No sets the skip flag in both the global
 * settings and the save data, restores the time scale to 1, saves, and dismisses.
 */
using UnityEngine;

public class TutoGame : MonoBehaviour {
    public UIButton yesBtn;
    public UIButton noBtn;

    void Start() {

        this.yesBtn.SetValueChangedDelegate(this.ViewTuto);
        this.noBtn.SetValueChangedDelegate(this.SkipTuto);

        this.yesBtn.soundOnClick = SettingStructure.btnGlobal;
        this.yesBtn.soundOnOver = SettingStructure.btnGlobal;
        this.noBtn.soundOnClick = SettingStructure.btnGlobal;
        this.noBtn.soundOnOver = SettingStructure.btnGlobal;

    }

    void OnSpawned() {
        SettingStructure.BringInObjectWithoutFadeIn(this.gameObject);

        TimeHourGlassKeeper.timescale = 0.0f;
    }

    void ViewTuto(IUIObject obj) {

        UserInterface.Instance.ShowTutorial(1, new Vector3(0, 0, 0), new Vector3(0, -1000, 0), Vector3.zero, new Vector3(1424, 768, 0));
        // Unlike the skip path, this leaves TimeHourGlassKeeper.timescale at 0.
        SettingStructure.DismissObject(this.gameObject);
    }

    void SkipTuto(IUIObject obj) {

        GlobalDefines.Instance.SkipTutorial = true;
        SaveStructure.skipTutorial = true;
        TimeHourGlassKeeper.timescale = 1.0f;
        // Saves after both skip flags are set, so the stored data includes the choice.
        SaveStructure.Save();
        SettingStructure.DismissObject(this.gameObject);

    }
}
