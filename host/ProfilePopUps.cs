/*
 * Builds the profile pop-ups from code. Register gives Build.Prefab one builder per "Profile/..."
 * path. Each builder makes a captioned root with PopUp, adds that pop-up's behaviour, and fills
 * its fields with named controls from Build.Button and Build.Control, or with further templates
 * from Build.Template. The pop-ups link through those template fields: Wire gives MainMenu the
 * NewUser and ChangePlayer templates, ChangePlayer holds CreateNewUser, DeletePlayer and
 * PlayerItem, and CreateNewUser holds NameExisted.
 */
using UnityEngine;

/// <summary>
/// The profile pop-ups: new user (the first profile), change player with its list item, create new
/// user, name exists and delete player. Each is a prefab under "Profile/"; the buttons are named
/// "Action_Button_PopUp", like the menu's, so the start can tap them.
/// </summary>
public static class ProfilePopUps
{
	/// <summary>
	/// The paths registered here are the same strings that Wire and the builders below pass to
	/// Build.Template. Renaming one path means renaming it in every place that uses it.
	/// </summary>
	public static void Register()
	{
		Build.Prefab("Profile/NewUser", NewUserPrefab);
		Build.Prefab("Profile/ChangePlayer", ChangePlayerPrefab);
		// Unlike the other pop-ups, the list item gets no PopUp root or caption and is built with
		// a null parent. ChangePlayer takes it as its playerItem template.
		Build.Prefab("Profile/PlayerItem", () => Build.Control<UIListItem>("PlayerItem", null).gameObject);
		Build.Prefab("Profile/CreateNewUser", CreateNewUserPrefab);
		Build.Prefab("Profile/NameExisted", NameExistedPrefab);
		Build.Prefab("Profile/DeletePlayer", DeletePlayerPrefab);
	}

	/// <summary>
	/// MainMenu gets only the two pop-ups at the head of the chain; the rest hang off ChangePlayer
	/// and CreateNewUser.
	/// </summary>
	public static void Wire(MainMenu menu)
	{
		menu.spawnNewUserProfile = Build.Template("Profile/NewUser");
		menu.spawnChangePlayer = Build.Template("Profile/ChangePlayer");
	}

	/// <summary>The pop-up's root with its caption.</summary>
	static GameObject PopUp(string name, string caption)
	{
		GameObject root = Build.Object(name);
		// The caption is a child of the root and is named after it, so NewUser's caption is
		// "NewUserCaption".
		Build.Text(name + "Caption", root, caption);
		return root;
	}

	static GameObject NewUserPrefab()
	{
		GameObject root = PopUp("NewUser", "Welcome! Enter your name");
		NewUser newUser = root.AddComponent<NewUser>();
		newUser.txtField = Build.Control<UITextField>("Name_Field_NewUser", root);
		newUser.btnOK = Build.Button("OK_Button_NewUser", root, "OK");
		return root;
	}

	static GameObject ChangePlayerPrefab()
	{
		GameObject root = PopUp("ChangePlayer", "Choose a player");
		ChangePlayer changePlayer = root.AddComponent<ChangePlayer>();
		changePlayer.spawnCreateNewUser = Build.Template("Profile/CreateNewUser");
		changePlayer.spawnDeletePlayer = Build.Template("Profile/DeletePlayer");
		changePlayer.listPlayer = Build.Add<UIScrollList>("PlayerList", root);
		// playerItem keeps the template's gameObject, whereas the spawn fields above keep what
		// Build.Template returns as it is.
		changePlayer.playerItem = Build.Template("Profile/PlayerItem").gameObject;
		changePlayer.btnNew = Build.Button("New_Button_ChangePlayer", root, "New");
		changePlayer.btnDelete = Build.Button("Delete_Button_ChangePlayer", root, "Delete");
		changePlayer.btnClose = Build.Button("Close_Button_ChangePlayer", root, "Close");
		return root;
	}

	static GameObject CreateNewUserPrefab()
	{
		GameObject root = PopUp("CreateNewUser", "Enter the new player's name");
		CreateNewUser createNewUser = root.AddComponent<CreateNewUser>();
		createNewUser.spawnNameExisted = Build.Template("Profile/NameExisted");
		createNewUser.txtField = Build.Control<UITextField>("Name_Field_CreateNewUser", root);
		createNewUser.btnCreate = Build.Button("Create_Button_CreateNewUser", root, "Create");
		createNewUser.btnCancel = Build.Button("Cancel_Button_CreateNewUser", root, "Cancel");
		return root;
	}

	static GameObject NameExistedPrefab()
	{
		GameObject root = PopUp("NameExisted", "This name already exists");
		// NameExisted has one button, so its only field is set in the same line as the
		// AddComponent.
		root.AddComponent<NameExisted>().btnOK = Build.Button("OK_Button_NameExisted", root, "OK");
		return root;
	}

	static GameObject DeletePlayerPrefab()
	{
		GameObject root = PopUp("DeletePlayer", "Delete this player?");
		DeletePlayer deletePlayer = root.AddComponent<DeletePlayer>();
		deletePlayer.yesBtn = Build.Button("Yes_Button_DeletePlayer", root, "Yes");
		deletePlayer.noBtn = Build.Button("No_Button_DeletePlayer", root, "No");
		return root;
	}
}
