/*
 * A yes/no prompt for leaving to the world map. Yes (button or Return/keypad Enter) starts a fade
 * to black through UserInterface. No (button or Escape) dismisses the prompt and sets PauseGame's
 * sequence back to 0. Keys are read only while sequence is 0 and UIManager is not blocking input.
 * OnSpawned resets sequence to 0, so a reused instance answers keys again.
 */
using UnityEngine;

public class ToWorldMap : MonoBehaviour {
    public UIButton yesBtn;
    public UIButton noBtn;

    /// <summary>
    /// 0 means waiting for a key choice and 100 means done, so each spawn acts on at most one key
    /// press.
    /// </summary>
    protected int sequence = 0;

    void Start() {
        this.yesBtn.SetValueChangedDelegate(this.GotoWorldMapNow);
        this.noBtn.SetValueChangedDelegate(this.DestroyNow);

        this.yesBtn.soundOnClick = SettingStructure.btnGlobal;
        this.yesBtn.soundOnOver = SettingStructure.btnGlobal;
        this.noBtn.soundOnClick = SettingStructure.btnGlobal;
        this.noBtn.soundOnOver = SettingStructure.btnGlobal;
    }

    void OnSpawned() {
        SettingStructure.BringInObject(this.gameObject);
        this.sequence = 0;
    }

    void GotoWorldMapNow(IUIObject obj) {

        GotoWorldMap();

    }

    void GotoWorldMap() {
        UserInterface.Instance.FadeInBlackTexture();
        // Moving to 100 stops Update from reading Escape or Enter during the fade.
        this.sequence = 100;
    }

    void DestroyNow(IUIObject obj) {
        SettingStructure.DismissObject(this.gameObject);
        // Hands control back to the pause screen's sequence as this prompt goes away.
        PauseGame.Instance.sequence = 0;
        this.sequence = 100;
    }

    public void Update() {

        switch (this.sequence) {
            case 0:
                // Back Btn
                if (Input.GetKeyUp(KeyCode.Escape) && !UIManager.instance.blockInput) {
                    SettingStructure.DismissObject(this.gameObject);
                    PauseGame.Instance.sequence = 0;
                    this.sequence = 100;
                }

                // Enter Or Return Btn
                if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
                    if (!UIManager.instance.blockInput) {
                        this.GotoWorldMap();
                        this.sequence = 100;
                    }
                }

                break;
            case 100:
                break;
        }

    }

}
