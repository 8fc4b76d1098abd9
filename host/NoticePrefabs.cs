using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs of the notices of a level: an item's information, not enough resources, the level's notification.
/// </summary>
public static class NoticePrefabs
{
	// The kinds as the pop-ups name their icons: lower case, as Information and NotEnoughResources
	// lower the needed names before matching (Food1 finds the icon named ...food1).
	static readonly string[] Needs = { "food", "gold", "wood", "stone", "mana" };
	static readonly string[] Gives = { "Food", "Wood", "Gold", "Stone", "Mana" };

	// The levels whose dialog ends with a notification instead of the click to start (Dialog.DestroyDialog).
	static readonly int[] NotifiedLevels = { 2, 4, 5, 6, 7, 13, 16, 21, 25, 29 };

	public static void Register()
	{
		Build.Prefab("Level/InformationLabel", InformationLabelPrefab);
		for (int i = 1; i <= 5; i++)
		{
			int holder = i;
			Build.Prefab("Level/InformationHolder" + holder, () => InformationHolderPrefab(holder));
			Build.Prefab("Level/NotEnoughHolder" + holder, () => NotEnoughHolderPrefab(holder));
		}
		Build.Prefab("Level/PathIsBlocked", PathIsBlockedPrefab);
		foreach (int level in NotifiedLevels)
		{
			Build.Prefab("Level/Notification" + level, () => NotificationPrefab(level));
		}
	}

	/// <summary>
	/// UserInterface.spawnInformationHolder: [0] the name-only label, [n] the information of an item
	/// that needs n - 1 resources besides its workers (BlockBehaviour.CallLabelOnly and CallNow).
	/// </summary>
	public static Transform[] InformationHolders()
	{
		Transform[] holders = new Transform[6];
		holders[0] = Build.Template("Level/InformationLabel");
		for (int i = 1; i < holders.Length; i++)
			holders[i] = Build.Template("Level/InformationHolder" + i);
		return holders;
	}

	/// <summary>
	/// UserInterface.spawnNotEnoughHolder: [0] "the path is blocked", [n] "not enough resources" with
	/// n missing sources (BlockBehaviour.NotEnough).
	/// </summary>
	public static Transform[] NotEnoughHolders()
	{
		Transform[] holders = new Transform[6];
		holders[0] = Build.Template("Level/PathIsBlocked");
		for (int i = 1; i < holders.Length; i++)
			holders[i] = Build.Template("Level/NotEnoughHolder" + i);
		return holders;
	}

	/// <summary>Dialog.spawnNotifications, indexed by level - 1.</summary>
	public static Transform[] Notifications()
	{
		Transform[] notifications = new Transform[45];
		foreach (int level in NotifiedLevels)
			notifications[level - 1] = Build.Template("Level/Notification" + level);
		return notifications;
	}

	/// <summary>
	/// The pooled root holds the script on a child: Information moves and despawns its parent, and
	/// reparents it under the interface.
	/// </summary>
	static Information Information(string name)
	{
		GameObject root = Build.Object(name);
		Information info = Build.Add<Information>("Information", root);
		info.bgAll = new List<UIButton> { Icon("InfoBG", info.gameObject) };
		info.textAll = new List<SpriteText> { Build.Text("ObjectNameText", info.gameObject) };
		return info;
	}

	static GameObject InformationLabelPrefab()
	{
		return Information("InformationLabel").transform.parent.gameObject;
	}

	/// <summary>
	/// The rows of an item's information: its name; the action (Gather or Upgrade, with no
	/// resources; else the heading Clear, Trade, Destroy or Upgrade, in its own group that moves
	/// down when the item gives nothing); what it needs (workers or wizards, then one icon of each
	/// kind for each resource slot, in slot order, as InfoHolder pairs the visible icons with the
	/// figures ValueNeed1Text, ValueNeed2Text, ...); and what it gives (one icon a kind, the second
	/// kind of wood-stone and stone-gold named with 5).
	/// </summary>
	static GameObject InformationHolderPrefab(int holder)
	{
		Information info = Information("InformationHolder" + holder);
		GameObject panel = info.gameObject;
		if (holder == 1)
		{
			info.textAll.Add(Build.Text("NeedNameText", panel));
		}
		else
		{
			GameObject heading = Build.Object("ClearGroup", panel);
			heading.transform.localPosition = new Vector3(0f, -20f, 0f);
			info.textAll.Add(Build.Text("ClearNameText", heading));
		}
		info.bgAll.Add(Icon("Needworker", panel));
		info.bgAll.Add(Icon("Needwizard", panel));
		info.textAll.Add(Build.Text("ValueNeed1Text", panel));
		for (int slot = 1; slot < holder; slot++)
		{
			foreach (string kind in Needs)
				info.bgAll.Add(Icon("Need" + kind + slot, panel));
			info.textAll.Add(Build.Text("ValueNeed" + (slot + 1) + "Text", panel));
		}
		info.textAll.Add(Build.Text("GiveNameText", panel));
		foreach (string kind in Gives)
			info.bgAll.Add(Icon("Give" + kind, panel));
		info.bgAll.Add(Icon("GiveStone5", panel));
		info.bgAll.Add(Icon("GiveGold5", panel));
		info.textAll.Add(Build.Text("ValueGive1Text", panel));
		info.textAll.Add(Build.Text("ValueGive2Text", panel));
		return panel.transform.parent.gameObject;
	}

	/// <summary>
	/// The pooled root holds the script on a child, which NotEnoughResources moves and despawns
	/// (its parent) and whose grandparent (the pool) it puts under the interface.
	/// </summary>
	static NotEnoughResources NotEnough(string name, string background)
	{
		GameObject root = Build.Object(name);
		NotEnoughResources notice = Build.Add<NotEnoughResources>("NotEnoughResources", root);
		notice.bgAll = new List<UIButton> { Icon(background, notice.gameObject) };
		notice.textAll = new List<SpriteText>();
		return notice;
	}

	static GameObject PathIsBlockedPrefab()
	{
		NotEnoughResources notice = NotEnough("PathIsBlocked", "PathBlockedBG");
		notice.textAll.Add(Build.Text("PathNameText", notice.gameObject));
		return notice.transform.parent.gameObject;
	}

	/// <summary>
	/// "Not enough resources" and, for each missing source, its icon (one of each kind a slot,
	/// numbered as BlockBehaviour numbers them: Food1, Wood2, ...) and the shortfall.
	/// </summary>
	static GameObject NotEnoughHolderPrefab(int missing)
	{
		NotEnoughResources notice = NotEnough("NotEnoughHolder" + missing, "NotEnoughBG");
		GameObject panel = notice.gameObject;
		notice.textAll.Add(Build.Text("ObjectNameText", panel));
		for (int slot = 1; slot <= missing; slot++)
		{
			foreach (string kind in new[] { "worker", "wizard" })
				notice.bgAll.Add(Icon("Missing" + kind + slot, panel));
			foreach (string kind in Needs)
				notice.bgAll.Add(Icon("Missing" + kind + slot, panel));
			notice.textAll.Add(Build.Text("ValueNeeded" + slot + "Text", panel));
		}
		return panel.transform.parent.gameObject;
	}

	/// <summary>
	/// A level's notification: its text, a row of the text table (NOTIFICATION_ and the level), and
	/// OK, which shows the click to start.
	/// </summary>
	static GameObject NotificationPrefab(int level)
	{
		Notification notification = Build.Add<Notification>("Notification" + level);
		GameObject root = notification.gameObject;
		Build.Sprite("NotificationBackground", root);
		Build.Text("NotificationText", root, TextManager.GetText("Notification_" + level, true));
		notification.btnOK = Build.Button("NotificationOK", root, "OK");
		return root;
	}

	/// <summary>An icon of a pop-up: a sprite button with no label, never tapped.</summary>
	static UIButton Icon(string name, GameObject parent)
	{
		return Build.Add<UIButton>(name, parent);
	}
}
