using UnityEngine;

/// <summary>
/// The prefabs of the characters beside the workers: wizards, goblins, witches and the trading NPCs (troll, fairies, sellers).
/// </summary>
public static class CharacterPrefabs
{
	static readonly string[] FairyColours = { "Blue", "Green", "Orange", "Purple", "Red", "White", "Yellow" };
	static readonly string[] SellerKinds = { "Stone", "Food", "Wood", "Gold" };

	public static void Register()
	{
		Build.Prefab("Wizard", WizardPrefab);
		Build.Prefab("Goblin", GoblinPrefab);
		Build.Prefab("Witch", WitchPrefab);
		// The traders that SpawnResource and LoadData load as CharacterBehavior.
		Build.Prefab("LevelEditor/Resources/Troll", () => Trader("Troll", "TrollButton", "Troll", 30f));
		foreach (string colour in FairyColours)
		{
			string name = "Fairy" + colour;
			Build.Prefab("LevelEditor/Resources/" + name, () => Trader(name, "FairyButton", "Fairy", 20f));
		}
		foreach (string kind in SellerKinds)
		{
			string name = kind + "Seller";
			// Information reads the kind a seller gives from its button's name (SellerButtonStone, ...).
			Build.Prefab("LevelEditor/Resources/" + name, () => Trader(name, "SellerButton" + kind, "Seller", 30f));
		}
		// A freed fairy's sparkle over the screen on the fairy levels (CharacterBehavior loads "LevelEditor/EffectFairy" + level).
		foreach (int level in new[] { 5, 10, 12, 24 })
		{
			string name = "EffectFairy" + level;
			Build.Prefab("LevelEditor/" + name, () => Effect(name));
		}
		// The effects UserInterface spawns from the pool: a wizard's cure and a witch's curse.
		Build.Prefab("Level/WizardCure", () => Effect("WizardCure"));
		Build.Prefab("Level/WitchLightningAttack", () => Effect("WitchLightningAttack"));
	}

	/// <summary>
	/// A character's root (named as the editor names it, which the scripts test): the seeker and
	/// walker, for one that walks the body that meets triggers (mud, teleports), the model whose clips
	/// the scripts play, and the mover that drags it in the editor.
	/// </summary>
	static CharacterBehavior Walker(string name, string tag, bool body, bool dust, out GameObject model)
	{
		GameObject root = Build.Object(name, null, tag);
		root.AddComponent<Seeker>();
		CharacterBehavior character = root.AddComponent<CharacterBehavior>();
		root.AddComponent<AIPathMod>();
		root.AddComponent<DraggingMover>();
		if (body)
			root.AddComponent<CharacterController>().radius = 8f;
		// The dust it raises running is the first emitter under it: the sparkles of work hang under the model.
		if (dust)
			Build.Add<ParticleEmitter>("Dust", root);
		model = Build.Object("Model", root);
		model.AddComponent<Animation>();
		character.characterSkin = model.AddComponent<SkinnedMeshRenderer>();
		character.tool = new MeshRenderer[0];
		character.toolSkinned = new SkinnedMeshRenderer[0];
		return character;
	}

	/// <summary>
	/// The wizard flies to a poisoned or frozen building, casts for a while (his bar) and cures it.
	/// His button is the first under the root (the editor's spawn wires it).
	/// </summary>
	static GameObject WizardPrefab()
	{
		GameObject model;
		CharacterBehavior wizard = Walker("Wizard", "Untagged", true, false, out model);
		GameObject root = wizard.gameObject;
		root.AddComponent<TeleportBehave>();
		Build.Button("WizardButton", root);
		wizard.progressBar = Build.Control<UIProgressBar>("WizardProgressBar", root);
		wizard.progressBar.Hide(true);
		wizard.charShadow = Build.Button("Shadow", root);
		return root;
	}

	/// <summary>
	/// The goblin waits hidden at its spawn, then runs to big gold (mining it with the pickaxe) or
	/// to a produced item, and carries the loot home in its sack. Its button (first under the root,
	/// no BlockBehaviour, so a click while playing hits it) is what the tower and the player hit.
	/// </summary>
	static GameObject GoblinPrefab()
	{
		GameObject model;
		CharacterBehavior goblin = Walker("Goblin", "Enemy", true, true, out model);
		GameObject root = goblin.gameObject;
		root.AddComponent<TeleportBehave>();
		root.AddComponent<EnemySpawnBehave>();
		// Hidden at its spawn it stands still until sent out (its target tests are paths too).
		root.GetComponent<AIPathMod>().canMove = false;
		Build.Button("GoblinButton", root);
		// The animation of its sounds (slipping, mining).
		goblin.animationSfx = Build.Add<Animation>("Sfx", root);
		goblin.progressBar = Build.Control<UIProgressBar>("GoblinProgressBar", root);
		goblin.progressBar.Hide(true);
		goblin.tool = new[] { Build.Add<MeshRenderer>("pickaxe", model) };
		goblin.toolSkinned = new[] { Build.Add<SkinnedMeshRenderer>("karung", model) };
		goblin.charShadow = Build.Button("Shadow", root);
		return root;
	}

	/// <summary>
	/// The witch stays at her spot: she appears in a puff (the first sprite under her, hidden until
	/// then), curses a building near her and vanishes. A click on her button cancels the curse.
	/// </summary>
	static GameObject WitchPrefab()
	{
		GameObject model;
		CharacterBehavior witch = Walker("Witch", "Enemy", false, false, out model);
		GameObject root = witch.gameObject;
		root.AddComponent<EnemySpawnBehave>();
		root.GetComponent<AIPathMod>().canMove = false;
		Build.Button("WitchButton", root);
		witch.charShadow = Build.Button("Shadow", root);
		Build.Add<PackedSprite>("WitchSmoke", root).Hide(true);
		return root;
	}

	/// <summary>
	/// A trader standing on the stage (troll, fairy, seller): a walker root (the troll walks off on
	/// its levels) with its model and shadow, the box under it that blocks the walk grid (the child
	/// named Collider, which the troll moves off the grid while it walks), and in front of it the
	/// button a worker walks to, tagged for its kind, with the trade's costs and what it gives and
	/// the mover that drags the trader in the editor.
	/// </summary>
	static GameObject Trader(string name, string buttonName, string tag, float size)
	{
		GameObject root = Build.Object(name);
		root.AddComponent<Seeker>();
		CharacterBehavior trader = root.AddComponent<CharacterBehavior>();
		root.AddComponent<AIPathMod>().canMove = false;
		GameObject model = Build.Object("Model", root);
		model.AddComponent<Animation>();
		trader.characterSkin = model.AddComponent<SkinnedMeshRenderer>();
		trader.tool = new MeshRenderer[0];
		trader.toolSkinned = new SkinnedMeshRenderer[0];
		trader.charShadow = Build.Button("Shadow", root);

		GameObject body = Build.Object("Collider", root);
		BoxCollider box = body.AddComponent<BoxCollider>();
		box.size = new Vector3(size, 40f, size);
		body.AddComponent<DynamicGridObstacle>();
		body.AddComponent<MeshRenderer>().enabled = false;

		UIButton button = Build.Button(buttonName, root);
		button.gameObject.tag = tag;
		button.transform.localPosition = new Vector3(0f, 0f, -size);
		button.gameObject.AddComponent<MeshRenderer>();
		button.gameObject.AddComponent<DraggingMover>();
		button.gameObject.AddComponent<BlockBehaviour>();
		return root;
	}

	static GameObject Effect(string name)
	{
		PackedSprite effect = Build.Add<PackedSprite>(name);
		effect.gameObject.AddComponent<MeshRenderer>();
		return effect.gameObject;
	}
}
