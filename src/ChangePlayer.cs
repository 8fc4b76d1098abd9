using UnityEngine;
using PathologicalGames;

/// <summary>
/// Profile list popup spawned from the main menu. Choosing a name makes it the current profile
/// right away; the popup also opens CreateNewUser and DeletePlayer, which set sequence back to 0
/// when they close.
/// </summary>
public class ChangePlayer : MonoBehaviour {
	public Transform spawnCreateNewUser;
	public Transform spawnDeletePlayer;
	
	protected static ChangePlayer instance = null;
	public static ChangePlayer Instance {
		get {return instance;}
	}
	
	public UIScrollList listPlayer;
	public GameObject playerItem;
	public UIButton btnNew;
	public UIButton btnDelete;
	public UIButton btnClose;
	
	[HideInInspector]
	public int sequence = 0;
	
	/// <summary>
	/// Set in Awake because OnSpawned runs before Start on the first spawn.
	/// </summary>
	void Awake () {
		instance = this;
	}
	
	void Start () {
		listPlayer.SetValueChangedDelegate(new EZValueChangedDelegate(SelectPlayer));
		btnNew.SetValueChangedDelegate(new EZValueChangedDelegate(ClickCreateNewUser));
		btnDelete.SetValueChangedDelegate(new EZValueChangedDelegate(ClickDeletePlayer));
		btnClose.SetValueChangedDelegate(new EZValueChangedDelegate(ClickClose));
		
		btnNew.soundOnClick = SettingStructure.btnGlobal;
		btnNew.soundOnOver = SettingStructure.btnGlobal;
		
		btnDelete.soundOnClick = SettingStructure.btnGlobal;
		btnDelete.soundOnOver = SettingStructure.btnGlobal;
		
		btnClose.soundOnClick = SettingStructure.btnGlobal;
		btnClose.soundOnOver = SettingStructure.btnGlobal;
	}
	
	void OnSpawned() {
		SettingStructure.BringInObject(gameObject);
		ShowAllUserName();
		sequence = 0;
	}
	
	/// <summary>
	/// Refills the list from ProfileStructure, one item per name in profile order, so an item's
	/// Index is the profile id. The current profile is selected; Delete needs a selected item, so
	/// it is off when there is no profile.
	/// </summary>
	public void ShowAllUserName() {
		listPlayer.ClearList(true);
		for(int i = 0; i < ProfileStructure.playerName.Count; i++) {
			listPlayer.CreateItem(playerItem, ProfileStructure.playerName[i]);
		}
		
		if(ProfileStructure.numLastId > -1 && ProfileStructure.numLastId < ProfileStructure.playerName.Count) {
			listPlayer.SetSelectedItem(ProfileStructure.numLastId);
		}
		
		btnDelete.controlIsEnabled = ProfileStructure.playerName.Count > 0;
	}
	
	void SelectPlayer(IUIObject obj) {
		ProfileStructure.numLastId = listPlayer.SelectedItem.Index;
		ProfileStructure.Save();
		MainMenu.Instance.userNameText.Text = ProfileStructure.playerName[ProfileStructure.numLastId];
	}
	
	/// <summary>
	/// While a child popup is open, sequence 100 leaves the Escape key to it.
	/// </summary>
	void ClickCreateNewUser(IUIObject obj) {
		PoolManager.Pools["PoolObject"].Spawn(spawnCreateNewUser, new Vector3(0, 0, -60), Quaternion.identity);
		sequence = 100;
	}
	
	void ClickDeletePlayer(IUIObject obj) {
		PoolManager.Pools["PoolObject"].Spawn(spawnDeletePlayer, new Vector3(0, 0, -60), Quaternion.identity);
		sequence = 100;
	}
	
	void ClickClose(IUIObject obj) {
		CloseChangePlayer();
	}
	
	public void CloseChangePlayer() {
		SettingStructure.DismissObject(gameObject);
		sequence = 100;
	}
	
	// Update is called once per frame
	public void Update () {
		switch (sequence) {
		case 0 :	//SHOW
			if (Input.GetKeyUp (KeyCode.Escape) && !UIManager.instance.blockInput) {
				CloseChangePlayer();
			}
			break;
		case 100 :	//HIDE
			break;
		}
	}
}
