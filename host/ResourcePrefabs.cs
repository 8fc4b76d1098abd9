using UnityEngine;

/// <summary>
/// The prefabs of the resources a level's stage holds (LevelEditor/Resources/...), their other forms and effects.
/// Every item is a button (its name, its tag, its block rules: LevelingScene.Resource) whose
/// footprint on the walk grid is the box of its child named Collider (a DynamicGridObstacle with its
/// mask, which key M shows). The item stands at its pivot, the middle of its front (south, -z)
/// edge, and its footprint lies behind it (+z), width along x and depth along z: a worker reaches an
/// item from its front, where a walkable node is always within 15 units of the pivot, inside the
/// 20 units the game's reach checks allow (AIChecker.minDistanceToWalk, CharacterBehavior.BeginRun).
/// The item's own box (what a click hits) is a trigger over the inner part of its footprint, where
/// no walker comes: the points of a blocked route (moving bodies) meet it, and the item blinks as
/// what stands in the way (ResourceDummy.OnTriggerStay). The unused points wait far below x = z = 0,
/// and the stand-in's triggers look at the ground plane only: keep the boxes off (0, 0).
/// </summary>
public static class ResourcePrefabs
{
	const string Folder = "LevelEditor/Resources/";
	const float Margin = 6f;

	// A bridge's length and the way it crosses; its pivot is the middle of the end a worker repairs it from.
	struct Bridge
	{
		public string name;
		public float length;
		public bool east;
	}

	static readonly Bridge[] Bridges = {
		new Bridge { name = "BlockBridge", length = 80f },
		new Bridge { name = "BlockBridge0", length = 60f },
		new Bridge { name = "BlockBridge2", length = 80f, east = true },
		new Bridge { name = "BlockBridge3", length = 60f, east = true },
		new Bridge { name = "BlockBridge4", length = 100f },
		new Bridge { name = "BlockBridge5", length = 100f, east = true },
		new Bridge { name = "BlockBridge6", length = 120f },
		new Bridge { name = "BlockBridge7", length = 120f, east = true },
		new Bridge { name = "BlockBridge8", length = 140f },
		new Bridge { name = "BlockBridge9", length = 140f, east = true },
	};

	public static void Register()
	{
		// Food bushes: picked at once (Direct), then the picked form (name + "0") grows for 20 s and
		// turns back into the bush (ResourceDummy, LevelEditor.UpgradeResourceForm).
		foreach (string name in new[] { "DirectSmallFood", "DirectSmallFood0" })
			Item(name, "Resources", 30f, 30f);
		foreach (string name in new[] { "DirectBigFood", "DirectBigFood0" })
			Item(name, "Resources", 40f, 40f);
		// Mana flowers: picked at night only; they stay and fill the power-up bar.
		Item("DirectFlowerMana", "Resources", 30f, 30f, ManaFlower);
		Item("DirectFlowerMana2", "Resources", 40f, 40f, ManaFlower);
		// Piles picked at once for what they give; the jewels show their label.
		foreach (string name in new[] { "DirectWood", "DirectFood", "DirectGold", "DirectStone", "DirectMana",
			"DirectJewel1", "DirectJewel2", "DirectJewel3", "DirectJewel4" })
			Item(name, "Untagged", 30f, 30f);
		// Worked with the axe (wood) or the sickle (stone, rock, gold), 2 s, for gives (and gives2).
		Item("BlockWood", "Untagged", 40f, 40f);
		Item("BlockStone", "Untagged", 40f, 40f);
		Item("BlockRock", "Untagged", 40f, 40f);
		Item("BlockRock2", "Untagged", 50f, 50f);
		Item("BlockRock3", "Untagged", 60f, 60f);
		Item("BlockWoodStone", "Untagged", 40f, 40f);
		Item("BlockWoodStone2", "Untagged", 50f, 50f);
		Item("BlockWoodStone3", "Untagged", 60f, 60f);
		Item("BlockStoneGold", "Untagged", 40f, 40f);
		Item("BlockStoneGold2", "Untagged", 50f, 50f);
		Item("BlockStoneGold3", "Untagged", 60f, 60f);
		// The big stone wall: several workers break it together (12 s), then the castle can be reached.
		// The waiting workers are sent 40, 20, 0 and -20 along z from its pivot (LevelEditor), and
		// each walks to the open node nearest its spot, which must lie within the 20 units of the
		// pivot that BeginRun allows: so the wall, 50 wide, lies from 25 to 65 behind its pivot and
		// covers the first spot, whose nearest open node is then the second's. Place it on a
		// multiple of 10, where the spots fall on nodes.
		Item("BlockStone2", "Untagged", 50f, 40f, null, new Vector3(0f, 20f, 45f));
		// Big resources (goblins go for the gold): big stone takes 6 s; big gold 5 s a time, four
		// times, shrinking through BlockBigGold3, 2, 1 to the spent BlockBigGold0.
		Item("BlockBigStone", "BigResource", 60f, 60f);
		foreach (string name in new[] { "BlockBigGold", "BlockBigGold0", "BlockBigGold1", "BlockBigGold2", "BlockBigGold3" })
			Item(name, "BigResource", 60f, 60f);
		// Repairs ("Clear"): a broken road fades away, a broken bridge gives way to its complete form,
		// the boat is finished at once.
		Item("BlockRoad", "Clear", 40f, 40f);
		Item("BlockRoad2", "Clear", 60f, 40f);
		foreach (Bridge bridge in Bridges)
		{
			Item(bridge.name, "Clear", bridge.east ? bridge.length : 40f, bridge.east ? 40f : bridge.length, null,
				bridge.east ? new Vector3(bridge.length / 2f, 20f, 0f) : (Vector3?)null);
			string complete = bridge.name.Replace("Block", "") + "Complete";
			Build.Prefab(Folder + complete, () => Complete(complete, "BridgeBase", 0f, 0f));
		}
		Item("BlockBoat", "Clear", 60f, 40f);
		Build.Prefab(Folder + "BoatComplete", () => Complete("BoatComplete", "Boat", 0f, 0f));
		Build.Prefab(Folder + "Boat2Complete", () => Complete("Boat2Complete", "Boat2Base", 0f, 0f));
		// The castle: a wizard frees it (frozen, it costs mana) once the big stone wall is down.
		Item("BlockCastle", "Frozen", 80f, 80f);
		Build.Prefab(Folder + "CastleComplete", () => Complete("CastleComplete", "CastleBase", 80f, 80f));
		// Ground that walkers cross: mud slows them, teleports carry them while teleport mode is on.
		Build.Prefab(Folder + "BlockMud", MudPrefab);
		Build.Prefab(Folder + "Teleport", () => TeleportPrefab("Teleport", "Teleport"));
		Build.Prefab(Folder + "TeleportOff", () => TeleportPrefab("TeleportOff", "BrokenPath"));

		// The route of a "path blocked" notice (AIChecker.CheckBlockedObj) and the sparkles of work.
		Build.Prefab("LevelEditor/PathPoint", PathPointPrefab);
		foreach (string name in new[] { "Sparkle Stone", "Sparkle Wood", "Sparkle Tree" })
		{
			Build.Prefab("Particle/" + name, () => Build.Add<ParticleEmitter>(name).gameObject);
		}
	}

	/// <summary>
	/// Registers a stage item: LevelingScene.Resource's button, its footprint (width along x, depth
	/// along z, behind the pivot unless its centre says otherwise, as an east-crossing bridge's) and
	/// over it its own box, a trigger kept Margin inside the footprint (a walker's body, radius 8,
	/// reaches at most 5 units into a footprint), and what else it holds.
	/// </summary>
	static void Item(string name, string tag, float width, float depth, System.Action<GameObject> more = null, Vector3? at = null)
	{
		Build.Prefab(Folder + name, () =>
		{
			GameObject item = LevelingScene.Resource(name, tag);
			Vector3 center = at ?? new Vector3(0f, 20f, depth / 2f);
			Footprint(item, new Vector3(width, 40f, depth), center);
			BoxCollider box = item.GetComponent<BoxCollider>();
			box.size = new Vector3(width - 2f * Margin, 40f, depth - 2f * Margin);
			box.center = center;
			box.isTrigger = true;
			if (more != null)
				more(item);
			return item;
		});
	}

	/// <summary>The child named Collider whose box blocks the walk grid; its mask is off until key M.</summary>
	static void Footprint(GameObject item, Vector3 size, Vector3 center)
	{
		GameObject collider = Build.Object("Collider", item);
		BoxCollider box = collider.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		collider.AddComponent<DynamicGridObstacle>();
		collider.AddComponent<MeshRenderer>().enabled = false;
	}

	/// <summary>
	/// By day the flower is closed: its bud (a button named ManaFlowerCloseBase under the flower's
	/// Base, whose label says it opens at night) shows and takes the pointer; at night it is hidden
	/// (LevelEditor.SetItemAvailableAtNightOnly) and the open flower can be picked.
	/// </summary>
	static void ManaFlower(GameObject item)
	{
		GameObject flowerBase = Build.Object("FlowerBase", item);
		UIButton bud = Build.Button("ManaFlowerCloseBase", flowerBase);
		bud.gameObject.AddComponent<MeshRenderer>();
		bud.gameObject.AddComponent<BlockBehaviour>();
		BoxCollider box = bud.GetComponent<BoxCollider>();
		BoxCollider flower = item.GetComponent<BoxCollider>();
		box.size = flower.size;
		box.center = flower.center;
	}

	/// <summary>
	/// Mud: a patch of ground (no footprint: walkers cross it) whose trigger halves the speed of
	/// every walker but fairies and wizards while it is in it (MudBehave). It shows no information.
	/// </summary>
	static GameObject MudPrefab()
	{
		GameObject mud = LevelingScene.Resource("BlockMud", "Mud");
		BoxCollider box = mud.GetComponent<BoxCollider>();
		box.size = new Vector3(60f, 10f, 60f);
		box.center = new Vector3(0f, 5f, 0f);
		box.isTrigger = true;
		mud.AddComponent<MudBehave>();
		return mud;
	}

	/// <summary>
	/// A teleport: a button placed in the editor with no block rules (SaveEditor keeps only its
	/// place), its portal sprite (hidden in play until teleport mode shows it) and the child box
	/// that keeps walkers off it until teleport mode moves the box away. A Teleport's own box is a
	/// trigger: a walker stepping on an open portal is carried to the other one (TeleportBehave).
	/// A TeleportOff is a closed teleport (tag BrokenPath): only its box, which teleport mode opens
	/// too, and its sprite, which only the editor's play shows then.
	/// </summary>
	static GameObject TeleportPrefab(string name, string tag)
	{
		UIButton teleport = Build.Button(name, null);
		teleport.gameObject.tag = tag;
		teleport.gameObject.AddComponent<MeshRenderer>();
		teleport.gameObject.AddComponent<DraggingMover>();
		BoxCollider box = teleport.GetComponent<BoxCollider>();
		box.size = new Vector3(30f, 10f, 30f);
		box.center = new Vector3(0f, 5f, 0f);
		box.isTrigger = tag == "Teleport";
		Build.Add<PackedSprite>("Portal", teleport.gameObject).Hide(true);
		Footprint(teleport.gameObject, box.size, box.center);
		return teleport.gameObject;
	}

	/// <summary>
	/// A finished form that replaces a repaired item where it stood: a button (scaled as the item
	/// was) under a root that the game names; the castle still stands on its footprint.
	/// </summary>
	static GameObject Complete(string name, string button, float width, float depth)
	{
		GameObject root = Build.Object(name);
		Build.Button(button, root).gameObject.AddComponent<MeshRenderer>();
		if (width > 0f)
			Footprint(root, new Vector3(width, 40f, depth), new Vector3(0f, 20f, depth / 2f));
		return root;
	}

	/// <summary>
	/// A point of a blocked route: its marker button (AIChecker colours it) and the child body that
	/// meets the items on the route, whose number ResourceDummy reads from the name of the child's
	/// parent ("PathPoint" + number) and which mud lets pass (MudBehave.OnTriggerExit).
	/// </summary>
	static GameObject PathPointPrefab()
	{
		UIButton point = Build.Button("PathPoint", null);
		point.gameObject.AddComponent<MeshRenderer>();
		BoxCollider body = Build.Add<BoxCollider>("PathPointCollider", point.gameObject);
		body.size = new Vector3(10f, 10f, 10f);
		body.gameObject.AddComponent<Rigidbody>();
		return point.gameObject;
	}
}
