using UnityEngine;
using System;
using JsonFx.Json;
#if UNITY_3_5 || UNITY_4_0 || UNITY_4_0_1 || UNITY_4_1 || UNITY_4_2 || UNITY_4_3 || UNITY_4_4 || UNITY_4_5
using ex2D;
#endif
#if NETFX_CORE
using Windows.Storage;
#endif

public class NewUser : MonoBehaviour {
public UITextField txtField;
public UIButton btnOK;
	
protected SpriteText userNameText;
protected string userNameInput = string.Empty;

	// Use this for initialization
	void Start() {
	}

    void OnSpawned() {
        userNameText = GameObject.Find("UserNameText").GetComponent<SpriteText>();
        txtField.spriteText.SetColor(new Color(145.0f / 255.0f, 52.0f / 255.0f, 0.0f / 255.0f, 1.0f));

        txtField.SetCommitDelegate(CommitUserName);
        btnOK.SetValueChangedDelegate(CreatePlayer);
   
        txtField.Text = "Giselle";

        btnOK.soundOnClick = SettingStructure.btnGlobal;
        btnOK.soundOnOver = SettingStructure.btnGlobal;

        UIManager.instance.FocusObject = txtField;

        SettingStructure.BringInObjectWithoutFadeIn(gameObject);
    }

    void CreatePlayer(IUIObject obj) {  
        AddUsername();
    }
	
	void LateUpdate() {
        if (txtField.Text == string.Empty || txtField.Text.Trim() == string.Empty) {
            if (btnOK.controlIsEnabled) btnOK.controlIsEnabled = false;
        }
        else if (!btnOK.controlIsEnabled && ProfileStructure.playerName.Count < GlobalDefines.Instance.MaxPlayer) {
            btnOK.controlIsEnabled = true;
        }
	}

    public void AddUsername() {
        userNameInput = txtField.Text;
        userNameText.Text = userNameInput;

        ProfileStructure.Load();
        ProfileStructure.numLastId = 0;
        ProfileStructure.playerName.Add(userNameInput);
        ProfileStructure.Save();
        
        UIManager.instance.FocusObject = null;

        GlobalDefines.Instance.NowLevel = 0;
        SaveStructure.gameLevel = 0;
        SaveStructure.levelNow = 0;
        for(int i=0; i<SaveStructure.levelStatuses.Length; i++) {
            SaveStructure.levelStatuses[i] = LevelStatus.Present;
        }

        SaveStructure.openedLevel = GlobalDefines.Instance.NowLevel;
        SaveStructure.skipTutorial = false;
        GlobalDefines.Instance.SkipTutorial = false;
        SaveStructure.achievement.Clear();
        SaveStructure.achievement.Add("1_Building_Enthusiast", 0);
        SaveStructure.achievement.Add("2_Food_Store", 0);
        SaveStructure.achievement.Add("3_Wood_Devotee", 0);
        SaveStructure.achievement.Add("4_Stone_Collector", 0);
        SaveStructure.achievement.Add("5_Gold_Rush", 0);
        SaveStructure.achievement.Add("6_Magic_Gatherer", 0);
        SaveStructure.achievement.Add("7_Bronze_Medal", 0);
        SaveStructure.achievement.Add("8_Silver_Medal", 0);
        SaveStructure.achievement.Add("9_Hero", 0);
        SaveStructure.achievement.Add("10_The_Champion", 0);
        SaveStructure.achievement.Add("11_You_Are_Legendary", 0);
        SaveStructure.achievement.Add("12_Road_Maintenance", 0);
        SaveStructure.achievement.Add("13_No_Bumpy_Roads", 0);
        SaveStructure.achievement.Add("14_Peek_A_Boo", 0);
        SaveStructure.achievement.Add("15_Goblins_Everywhere", 0);
        SaveStructure.achievement.Add("16_Shoo_Shoo", 0);
        SaveStructure.achievement.Add("17_Witch_Hunter", 0);
        SaveStructure.achievement.Add("18_No_Mercy", 0);
        SaveStructure.achievement.Add("19_Builder", 0);
        SaveStructure.achievement.Add("20_Untouchable", 0);
        SaveStructure.achievement.Add("21_Oops", 0);
        SaveStructure.achievement.Add("22_Good_Doer", 0);
        SaveStructure.achievement.Add("23_SpeedRunner", 0);
        SaveStructure.achievement.Add("24_Hard_Worker", 0);
        SaveStructure.achievement.Add("25_Time_Freezer", 0);
        SaveStructure.achievement.Add("26_Freeze", 0);
        SaveStructure.achievement.Add("27_OverProduction", 0);
        SaveStructure.achievement.Add("28_Open_The_Portal", 0);
        SaveStructure.achievement.Add("29_Magneto", 0);
        SaveStructure.achievement.Add("30_Its_Already_Midnight", 0);
        SaveStructure.achievement.Add("31_The_Twins", 0);
        SaveStructure.achievement.Add("32_Golden_Touch", 0);
        SaveStructure.achievement.Add("33_SlowMo", 0);
        SaveStructure.achievementCount.Clear();
        SaveStructure.achievementCount.Add("1_Building_Enthusiast", 0);
        SaveStructure.achievementCount.Add("2_Food_Store", 0);
        SaveStructure.achievementCount.Add("3_Wood_Devotee", 0);
        SaveStructure.achievementCount.Add("4_Stone_Collector", 0);
        SaveStructure.achievementCount.Add("5_Gold_Rush", 0);
        SaveStructure.achievementCount.Add("6_Magic_Gatherer", 0);
        SaveStructure.achievementCount.Add("7_Bronze_Medal", 0);
        SaveStructure.achievementCount.Add("8_Silver_Medal", 0);
        SaveStructure.achievementCount.Add("9_Hero", 0);
        SaveStructure.achievementCount.Add("10_The_Champion", 0);
        SaveStructure.achievementCount.Add("11_You_Are_Legendary", 0);
        SaveStructure.achievementCount.Add("12_Road_Maintenance", 0);
        SaveStructure.achievementCount.Add("13_No_Bumpy_Roads", 0);
        SaveStructure.achievementCount.Add("14_Peek_A_Boo", 0);
        SaveStructure.achievementCount.Add("15_Goblins_Everywhere", 0);
        SaveStructure.achievementCount.Add("16_Shoo_Shoo", 0);
        SaveStructure.achievementCount.Add("17_Witch_Hunter", 0);
        SaveStructure.achievementCount.Add("18_No_Mercy", 0);
        SaveStructure.achievementCount.Add("19_Builder", 0);
        SaveStructure.achievementCount.Add("20_Untouchable", 0);
        SaveStructure.achievementCount.Add("21_Oops", 0);
        SaveStructure.achievementCount.Add("22_Good_Doer", 0);
        SaveStructure.achievementCount.Add("23_SpeedRunner", 0);
        SaveStructure.achievementCount.Add("24_Hard_Worker", 0);
        SaveStructure.achievementCount.Add("25_Time_Freezer", 0);
        SaveStructure.achievementCount.Add("26_Freeze", 0);
        SaveStructure.achievementCount.Add("27_OverProduction", 0);
        SaveStructure.achievementCount.Add("28_Open_The_Portal", 0);
        SaveStructure.achievementCount.Add("29_Magneto", 0);
        SaveStructure.achievementCount.Add("30_Its_Already_Midnight", 0);
        SaveStructure.achievementCount.Add("31_The_Twins", 0);
        SaveStructure.achievementCount.Add("32_Golden_Touch", 0);
        SaveStructure.achievementCount.Add("33_SlowMo", 0);

        SaveStructure.Save();

        UIManager.instance.FocusObject = null;
        SettingStructure.DismissObject(gameObject);
    }

    void CommitUserName(IKeyFocusable field) {
        if (btnOK.gameObject.activeInHierarchy) {
            userNameInput = field.Content;
         
            if (!string.IsNullOrEmpty(userNameInput) && userNameInput.Trim() != string.Empty && ProfileStructure.playerName.Count < GlobalDefines.Instance.MaxPlayer) AddUsername();
            else {
                UIManager.instance.FocusObject = txtField;
            }
        }
    }
}
