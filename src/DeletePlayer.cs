/*
 * Confirmation panel for removing the player selected in the ChangePlayer list. Yes or Enter
 * deletes that player's save data and name, refreshes the list and the main-menu name label, and
 * resets the in-memory level and achievement fields. No or Escape only dismiss the panel. Both
 * paths set ChangePlayer's sequence back to 0.
 */
using UnityEngine;

public class DeletePlayer : MonoBehaviour {
	public UIButton yesBtn;
	public UIButton noBtn;
	protected int sequence;
	// Use this for initialization
	void Start () {
		yesBtn.SetValueChangedDelegate(new EZValueChangedDelegate(DeleteActivePlayer));
		noBtn.SetValueChangedDelegate(new EZValueChangedDelegate(DestroyNow));
		
		yesBtn.soundOnClick = SettingStructure.btnGlobal;
		yesBtn.soundOnOver = SettingStructure.btnGlobal;
		
		noBtn.soundOnClick = SettingStructure.btnGlobal;
		noBtn.soundOnOver = SettingStructure.btnGlobal;
	}
	
	void OnSpawned() {
		SettingStructure.BringInObject(gameObject);
		sequence = 0;
	}
	
	void DeleteActivePlayer(IUIObject obj) {
		DeleteSelectedPlayer();
	}
	
	void DestroyNow(IUIObject obj) {
		SettingStructure.DismissObject(gameObject);
		ChangePlayer.Instance.sequence = 0;
	}

	void DeleteSelectedPlayer() {
		// Both removals use the same selected index, and removing the name shifts every later name
		// down by one.
		SaveStructure.DeletePlayer(ChangePlayer.Instance.listPlayer.SelectedItem.Index);
		ProfileStructure.playerName.RemoveAt(ChangePlayer.Instance.listPlayer.SelectedItem.Index);
		// The label falls back to the last remaining name. With 3 players, deleting one leaves
		// Count 2, so numLastId is 1. Deleting the only player gives -1 and an empty label.
		ProfileStructure.numLastId = ProfileStructure.playerName.Count - 1;
		MainMenu.Instance.userNameText.Text = (ProfileStructure.numLastId > -1) ? (ProfileStructure.playerName[ProfileStructure.numLastId]) : string.Empty;
		ChangePlayer.Instance.ShowAllUserName();
		ProfileStructure.Save();
		ChangePlayer.Instance.sequence = 0;
		SettingStructure.DismissObject(gameObject);

		// These resets change only the in-memory SaveStructure fields; this method never calls
		// SaveStructure.Save.
		SaveStructure.levelNow = 0;
		SaveStructure.openedLevel = 1;
		for(int i = 0; i < SaveStructure.levelStatuses.Length; i++) {
			SaveStructure.levelStatuses[i] = LevelStatus.Bronze;
		}
		SaveStructure.gameLevel = 0;
		
		SaveStructure.achievement.Clear();
	}

	// Update is called once per frame
	public void Update () {
		switch (sequence) {
		case 0 :	//SHOW
			if (Input.GetKeyUp (KeyCode.Escape) && !UIManager.instance.blockInput) {
	            SettingStructure.DismissObject(gameObject);
				ChangePlayer.Instance.sequence = 0;
				sequence = 100;
			}
			
			if ( Input.GetKeyUp( KeyCode.Return ) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
	            if(!UIManager.instance.blockInput) {
					DeleteSelectedPlayer();
					sequence = 100;
				}
			}
			break;
		case 100 :	//HIDE
			break;
		}
	}
}
