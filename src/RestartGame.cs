/*
 * Confirmation panel opened from the pause menu: yes restarts play, while no or Escape closes it
 * and hands control back to PauseGame.
 */
using UnityEngine;
using PathologicalGames;

public class RestartGame : MonoBehaviour {
public UIButton yesBtn;
public UIButton noBtn;
    /// <summary>
    /// 0 while the panel listens for keys, 100 once it has acted and only waits to be removed.
    /// </summary>
    protected int sequence;

    // Use this for initialization
    void Start() {
        yesBtn.SetValueChangedDelegate(RestartNow);
        noBtn.SetValueChangedDelegate(DestroyNow);

        yesBtn.soundOnClick = SettingStructure.btnGlobal;
        yesBtn.soundOnOver = SettingStructure.btnGlobal;
        noBtn.soundOnClick = SettingStructure.btnGlobal;
        noBtn.soundOnOver = SettingStructure.btnGlobal;
    }

    void OnSpawned() {
        SettingStructure.BringInObject(gameObject);
        sequence = 0;
    }

    void RestartNow(IUIObject obj) {
        RestartGamePlay();
    }

    void RestartGamePlay() {
        // Undoes the zero time scale the pause menu set, before the black fade starts.
        Time.timeScale = 1;

        UserInterface.Instance.FadeInBlackTexture(true, false);
    }

    void DestroyNow(IUIObject obj) {
        SettingStructure.DismissObject(gameObject);
        // Setting PauseGame's sequence back to 0 lets its Update respond to Escape again.
        PauseGame.Instance.sequence = 0;
        sequence = 100;
    }

    public void Update() {
        switch (sequence) {
            case 0:
                if (Input.GetKeyUp(KeyCode.Escape) && !UIManager.instance.blockInput) {
                    SettingStructure.DismissObject(gameObject);
                    PauseGame.Instance.sequence = 0;
                    sequence = 100;
                }

                // Return or keypad Enter acts like the yes button unless UI input is blocked.
                if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
                    if (!UIManager.instance.blockInput) {
                        RestartGamePlay();
                        sequence = 100;
                    }
                }
                break;
            case 100:
                //wait here to remove us from scene
                break;
        }
    }
}
