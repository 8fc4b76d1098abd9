/*
 * Name-entry panel for adding a new player profile, opened from the player list and reporting back
 * to it through ChangePlayer.Instance. A numbered default name is prefilled on each spawn,
 * LateUpdate keeps the Create button disabled for blank text, and both the button and a keyboard
 * commit go through CheckPlayerExist. A duplicate name spawns a warning panel. A new name is
 * appended to the profile list, and the save data is reset to a fresh start with every achievement
 * at zero. Cancel and Escape dismiss the panel and set ChangePlayer's sequence back to 0.
 */
using UnityEngine;

public class CreateNewUser : MonoBehaviour {
	public Transform spawnNameExisted;
	/// <summary>
	/// Set in Start, so Instance stays null until the first Start has run and then refers to the
	/// most recently started panel.
	/// </summary>
	protected static CreateNewUser instance = null;
	public static CreateNewUser Instance {
		get {return instance;}
	}
	public UITextField txtField;
	public UIButton btnCreate;
	public UIButton btnCancel;
	protected string userNameInput = string.Empty;
	[HideInInspector]
	public int sequence = 0;
	// Use this for initialization
	void Start () {
		instance = this;
		txtField.SetCommitDelegate(new EZKeyboardCommitDelegate(CommitUserName));
		btnCreate.SetValueChangedDelegate(new EZValueChangedDelegate(CreatePlayer));
		btnCancel.SetValueChangedDelegate(new EZValueChangedDelegate(CancelCreatePlayer));
		
		btnCreate.soundOnClick = SettingStructure.btnGlobal;
		btnCreate.soundOnOver = SettingStructure.btnGlobal;
		
		btnCancel.soundOnClick = SettingStructure.btnGlobal;
		btnCancel.soundOnOver = SettingStructure.btnGlobal;
	}
	
	void OnSpawned() {
		// Prefill with a numbered default: with 3 existing names the field shows Giselle3. The
		// invariant culture keeps the number format independent of the system locale.
		txtField.Text = "Giselle" + ProfileStructure.playerName.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
		
		// Focus goes straight to the field, so the player can type without clicking it first.
		UIManager.instance.FocusObject = txtField;
		txtField.spriteText.SetColor(new Color(145f/255f, 52f/255f, 0f, 1f));
		SettingStructure.BringInObjectWithoutFadeIn(gameObject);
		sequence = 0;
	}

	void CancelCreatePlayer(IUIObject obj) {
		SettingStructure.DismissObject(gameObject);
		ChangePlayer.Instance.sequence = 0;
	}
	void CreatePlayer(IUIObject obj) {
		CheckPlayerExist();
	}
	
	void CheckPlayerExist() {
		// Contains compares the exact string, so names that differ only in case or in surrounding
		// spaces count as new.
		if(ProfileStructure.playerName.Contains(txtField.Text)) {
			// The warning is spawned at z = -65. Moving to 100 stops this panel from reacting to
			// Escape while the warning is up.
			PathologicalGames.PoolManager.Pools["PoolObject"].Spawn(spawnNameExisted, new Vector3(0, 0, -65), Quaternion.identity);
			sequence = 100;
		}
		else {
			AddUsername();
		}
	}
	
	void LateUpdate() {
		// Blank or whitespace-only text disables Create. The button is re-enabled only while the
		// profile count is under MaxPlayer, and once it is enabled the count alone never disables
		// it here.
		if(txtField.Text == string.Empty || txtField.Text.Trim() == string.Empty) {
			if(btnCreate.controlIsEnabled)
				btnCreate.controlIsEnabled = false;
		}
		else {
			if(!btnCreate.controlIsEnabled && ProfileStructure.playerName.Count < GlobalDefines.Instance.MaxPlayer)
				btnCreate.controlIsEnabled = true;
		}
	}
	
	public void AddUsername() {
		userNameInput = txtField.Text;
		MainMenu.Instance.userNameText.Text = userNameInput;
		// Profiles are reloaded before the append so the new name goes onto the stored list.
		// numLastId takes the old Count, which is the index the new name lands at: with 2 existing
		// names, numLastId is 2.
		ProfileStructure.Load();
		ProfileStructure.numLastId = ProfileStructure.playerName.Count;
		ProfileStructure.playerName.Add(userNameInput);
		ProfileStructure.Save();
		
		UIManager.instance.FocusObject = null;

		// The new player starts at level 0 with every status Present, and the tutorial is turned
		// back on in both the save data and GlobalDefines.
		GlobalDefines.Instance.NowLevel = 0;
		SaveStructure.gameLevel = 0;
		SaveStructure.levelNow = 0;
		for(int i = 0; i < SaveStructure.levelStatuses.Length; i++) {
			SaveStructure.levelStatuses[i] = LevelStatus.Present;
		}
		SaveStructure.openedLevel = GlobalDefines.Instance.NowLevel;
		SaveStructure.skipTutorial = false;
		GlobalDefines.Instance.SkipTutorial = false;
		
		// Clear must come before Add, because adding a key that is already present throws in the
		// standard dictionary types. The 33 keys here must match the ones added to
		// achievementCount below.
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
		
		// A single Save writes the whole reset state after both dictionaries have been rebuilt.
		SaveStructure.Save();
		
		// Close the player list and this panel, then set ChangePlayer.sequence to 0, the same as
		// Cancel does.
		ChangePlayer.Instance.CloseChangePlayer();
		SettingStructure.DismissObject(gameObject);
		ChangePlayer.Instance.sequence = 0;
	}
	
	void CommitUserName(IKeyFocusable field) {
		// A keyboard commit is ignored unless the Create button is active in the hierarchy. It
		// also checks MaxPlayer, which LateUpdate does not recheck once the button is already
		// enabled.
		if(btnCreate.gameObject.activeInHierarchy) {
	    	userNameInput = field.Content;
			// Like LateUpdate this rejects empty or whitespace-only text; on rejection, focus
			// goes back to the field.
			if(userNameInput.Trim() != string.Empty && ProfileStructure.playerName.Count < GlobalDefines.Instance.MaxPlayer) {
	            CheckPlayerExist();
			}
			else {
				UIManager.instance.FocusObject = txtField;
			}
		}
	}
	
	// Update is called once per frame
	public void Update () {
		switch (sequence) {
		case 0 :	//SHOW
			// Escape cancels like the Cancel button, and is ignored while UIManager blocks input.
			if (Input.GetKeyUp (KeyCode.Escape) && !UIManager.instance.blockInput) {
				SettingStructure.DismissObject(gameObject);
				ChangePlayer.Instance.sequence = 0;
				sequence = 100;
			}
			break;
		case 100 :	//HIDE
			break;
		}
	}
}
