using UnityEngine;

/// <summary>
/// The prefabs of the buildings a level's stage holds (LevelEditor/Building/...), their upgraded, frozen and destroyed forms.
/// Every form is named after the prefab: LevelEditor.SpawnBuilding loads the unbuilt form (House, Wood, ... and the
/// camps Worker1, WizardCamp1), UpgradeBuilding the next form by the digit in the name (House1 to House3, Worker2,
/// Worker3, WizardCamp2, WizardCamp3, ...), the witch's UpgradeToFrozen a House form with "Frozen" after it and
/// RestoreBuilding the house again; a goblin camp knocked down leaves CampDestroyed. What a building makes to pick up
/// is pooled (LevelEditor/Direct{Wood,Food,Gold,Stone}Spawn), as are the tower's hit and the worker's repair dust.
/// </summary>
public static class BuildingPrefabs
{
	// The kinds that are upgraded from an unbuilt form through three levels.
	static readonly string[] Upgradable = { "House", "Wood", "Food", "Gold", "Stone", "Market", "Tower", "AirShip" };

	public static void Register()
	{
		foreach (string kind in Upgradable)
		{
			Form(kind, kind);
			for (int level = 1; level <= 3; level++)
				Form(kind + level, kind);
		}
		// The camps start at their first form: SpawnBuilding loads "Worker1" and "WizardCamp1".
		for (int level = 1; level <= 3; level++)
		{
			Form("Worker" + level, "Worker");
			Form("WizardCamp" + level, "WizardCamp");
		}
		Form("CampVillian", "CampVillian");
		Form("ManaWell", "ManaWell");
		for (int level = 1; level <= 3; level++)
		{
			string name = "House" + level + "Frozen";
			Build.Prefab("LevelEditor/Building/" + name, () => Frozen(name));
		}
		Build.Prefab("LevelEditor/Building/CampDestroyed", CampDestroyed);

		// What a producing building makes (BuildingDummy, by its name: Wood, Food, Gold and Stone buildings their
		// kind, a House gold): a pooled holder, named as LevelEditor.spawnDirectItem is searched, around the item
		// to pick up. The item is tagged Spawn (goblins steal it, the path check and the worker treat it as a
		// building's), its name says Direct (picked at once) and Auto (picking it up starts the building's next
		// cycle, and the holder goes back to the pool), and the kind it adds; it gives what the building gives.
		foreach (string kind in new[] { "Wood", "Food", "Gold", "Stone" })
		{
			string name = "Direct" + kind + "Spawn";
			Build.Prefab("LevelEditor/" + name, () => SpawnItem(name, kind));
		}
		// The tower's hit on a goblin or a witch, spawned from the pool where it lands.
		Build.Prefab("LevelEditor/EffectBomb", () =>
		{
			PackedSprite bomb = Build.Add<PackedSprite>("EffectBomb");
			bomb.gameObject.AddComponent<MeshRenderer>();
			return bomb.gameObject;
		});
		// The dust a worker raises while building or repairing.
		Build.Prefab("LevelEditor/RepairParticle", () => Build.Add<ParticleEmitter>("RepairParticle").gameObject);
	}

	/// <summary>
	/// The box a building stands in, in world units: how wide (x), high (y) and deep (z); it blocks the walk grid.
	/// The building's position is its front: the box lies behind it (from 15 units up z on), so the walk-grid node
	/// at the position stays open. A worker or wizard sent there ends on that node, well within every reach check
	/// that AIChecker and CharacterBehavior make: 50 units for a building, 20 once a witch has made it Poison or
	/// Frozen, 20 for the hint that blinks what can be paid for.
	/// </summary>
	static Vector3 Footprint(string kind)
	{
		switch (kind)
		{
		case "House":
		case "Food":
			return new Vector3(50f, 40f, 40f);
		case "Tower":
			return new Vector3(40f, 40f, 40f);
		case "ManaWell":
			return new Vector3(40f, 40f, 30f);
		case "AirShip":
			return new Vector3(80f, 40f, 60f);
		default:
			return new Vector3(60f, 40f, 50f);
		}
	}

	static void Form(string name, string kind)
	{
		Build.Prefab("LevelEditor/Building/" + name, () => Building(name, kind));
	}

	/// <summary>
	/// A building: the stage button (tag Building, a goblin camp's EnemyBuilding) with its block rules, the walk-grid
	/// obstacle of its footprint and BuildingDummy; its Animation, which an upgrade plays; the bar that shows the build
	/// and the production (hidden until they run); the upgrade icon (BuildingDummy.icon, an Animation holding
	/// IconUpgrade's sprite two levels under the building); the poison sprite that LevelEditor.SetPoison fades in;
	/// the Objective marker; a tower's range.
	/// </summary>
	static GameObject Building(string name, string kind)
	{
		GameObject root = Body(name, kind == "CampVillian" ? "EnemyBuilding" : "Building", Footprint(kind));
		// The workers' camp is their home, where they come and go: it leaves the walk grid open.
		if (kind != "Worker")
			root.AddComponent<DynamicGridObstacle>();
		root.AddComponent<Animation>();
		BuildingDummy dummy = root.AddComponent<BuildingDummy>();
		Parts(root);
		// A goblin camp is knocked down and a mana well stays as it is: neither is upgraded.
		if (kind != "CampVillian" && kind != "ManaWell")
		{
			dummy.icon = Build.Add<Animation>("UpgradeIconHolder", root);
			PackedSprite icon = Build.Add<PackedSprite>("UpgradeIcon", dummy.icon.gameObject);
			icon.gameObject.AddComponent<MeshRenderer>();
			icon.gameObject.AddComponent<IconUpgrade>();
			icon.Hide(true);
		}
		if (kind == "Tower")
		{
			dummy.radiusTower = Build.Add<PackedSprite>("TowerRadius", root);
			dummy.radiusTower.width = dummy.radiusTower.height = 200f;
		}
		return root;
	}

	/// <summary>
	/// A frozen house (tag Frozen, a wizard's work): the same body with the ice over it, the first Animation under
	/// it with its button, that UpgradeToFrozen shows; no upgrade icon.
	/// </summary>
	static GameObject Frozen(string name)
	{
		GameObject root = Body(name, "Frozen", Footprint("House"));
		root.AddComponent<DynamicGridObstacle>();
		root.AddComponent<BuildingDummy>();
		UIButton ice = Build.Button("FrozenBase", root);
		ice.gameObject.AddComponent<MeshRenderer>();
		ice.gameObject.AddComponent<Animation>();
		ice.Hide(true);
		Parts(root);
		return root;
	}

	static GameObject Body(string name, string tag, Vector3 footprint)
	{
		GameObject root = LevelingScene.Block(name, tag).gameObject;
		BoxCollider box = root.GetComponent<BoxCollider>();
		box.size = footprint;
		box.center = new Vector3(0f, 0f, 15f + footprint.z / 2f);
		// The button is the highlight over the building's model, clear until it blinks (AIChecker blinks only
		// what is not fully shown).
		UIButton button = root.GetComponent<UIButton>();
		button.width = footprint.x;
		button.height = footprint.z + 30f;
		button.SetColor(new Color(1f, 1f, 1f, 0f));
		return root;
	}

	static void Parts(GameObject root)
	{
		Build.Control<UIProgressBar>("BuildingProgressBar", root).Hide(true);
		Build.Add<PackedSprite>("Poison", root).Hide(true);
		Build.Object("Objective", root);
	}

	/// <summary>The ruin a goblin camp leaves: its picture, a button the worker scales like the camp.</summary>
	static GameObject CampDestroyed()
	{
		GameObject root = Build.Object("CampDestroyed");
		Build.Button("CampDestroyedBase", root).gameObject.AddComponent<MeshRenderer>();
		return root;
	}

	static GameObject SpawnItem(string name, string kind)
	{
		GameObject holder = Build.Object(name);
		BlockBehaviour item = LevelingScene.Block("DirectAuto" + kind, "Spawn");
		item.transform.parent = holder.transform;
		item.GetComponent<UIButton>().SetColor(new Color(1f, 1f, 1f, 0f));
		item.gameObject.AddComponent<ResourceDummy>();
		item.gameObject.AddComponent<SpawnItemBehavior>();
		return holder;
	}
}
