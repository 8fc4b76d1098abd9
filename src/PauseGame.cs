using UnityEngine;
using System;
using JsonFx.Json;
using PathologicalGames;
using SmartLocalization;
#if UNITY_3_5 || UNITY_4_0 || UNITY_4_0_1 || UNITY_4_1 || UNITY_4_2 || UNITY_4_3 || UNITY_4_4 || UNITY_4_5
using ex2D;
#endif
#if NETFX_CORE
using Windows.Storage;
#endif

public class PauseGame : MonoBehaviour {
protected static PauseGame instance = null;
public static PauseGame Instance {
    get {
        return instance;
    }
}

public Transform spawnToWorldMap;
public Transform spawnToRestart;
public Transform spawnToOptions;

[HideInInspector]
public int sequence;

public UIButton resumeButton;
public UIButton restartButton;
public UIButton optionsButton;
public UIButton mapButton;

protected float startTime = 0.1f;

    public void Start() {
        instance = this;
	
        resumeButton.soundOnClick = SettingStructure.btnGlobal;
        resumeButton.soundOnOver = SettingStructure.btnGlobal;
        restartButton.soundOnClick = SettingStructure.btnGlobal;
        restartButton.soundOnOver = SettingStructure.btnGlobal;
        optionsButton.soundOnClick = SettingStructure.btnGlobal;
        optionsButton.soundOnOver = SettingStructure.btnGlobal;
        mapButton.soundOnClick = SettingStructure.btnGlobal;
        mapButton.soundOnOver = SettingStructure.btnGlobal;

        if (resumeButton) resumeButton.SetValueChangedDelegate(CheckButtonClicked);
        if (restartButton) restartButton.SetValueChangedDelegate(CheckButtonClicked);
        if (optionsButton) optionsButton.SetValueChangedDelegate(CheckButtonClicked);
        if (mapButton) mapButton.SetValueChangedDelegate(CheckButtonClicked);
    }

    void OnSpawned() {
        Time.timeScale = 0;
        sequence = 0;
        SettingStructure.BringInObjectWithoutFadeIn(gameObject);
    }

    public bool IsBeginning() {
        return Time.time < startTime;
    }

    public bool IsGamePaused() {
        return Time.timeScale <= 0.0f;
    }

    public void ResumeGame() {
        Time.timeScale = 1;
        EZAnimator.timeScale = Time.timeScale;
        Ex2dAnimator.timeScale = Time.timeScale;
        SpriteAnimationPump.timeScale = Time.timeScale;
        UserInterface.Instance.checkPauseSequence = 0;

        SettingStructure.DismissObjectWithoutFadeOut(gameObject);
    }
    
    void CheckButtonClicked(IUIObject obj) {
        if (obj.name.Contains("Resume")) {
            ResumeGame();
        }
        else if (obj.name.Contains("Restart")) {
            Transform popUp = PoolManager.Pools["PoolObject"].Spawn(spawnToRestart);
            if (popUp != null) {
                popUp.name = "RestartGame";
                popUp.transform.parent = transform.parent;
                popUp.transform.localPosition = new Vector3(0, 0, -50);
            }
        }
        else if (obj.name.Contains("Map")) {
            Transform popUp = PoolManager.Pools["PoolObject"].Spawn(spawnToWorldMap);
            if (popUp != null) {
                popUp.name = "ToWorldMap";
                popUp.transform.parent = transform.parent;
                popUp.transform.localPosition = new Vector3(0, 0, -50);
            }
        }
        else {
            Transform popUp = PoolManager.Pools["PoolObject"].Spawn(spawnToOptions);
            if (popUp != null) {
                popUp.name = "Options";
                popUp.transform.parent = transform.parent;
                popUp.transform.localPosition = new Vector3(0, 0, -50);
            }
        }

        sequence = 100;
    }

    public void Update() {
        switch (sequence) {
            case 0:
                if (Input.GetKeyUp(KeyCode.Escape) && !UIManager.instance.blockInput) {
                    ResumeGame();
                    sequence = 100;
                }
                break;
            case 100:
                //wait here to remove us from scene
                break;
        }
    }
}
