using UnityEngine;

/// <summary>
/// The "WorldMap" scene: the 45 level dots, the editor dot, Play and Menu, the cameras and
/// clouds, with a UserInterface for the fades and Escape; and the prefabs the map loads.
/// </summary>
public static class WorldMapScene
{
	public static void Register()
	{
		Engine.RegisterScene("WorldMap", Scene);
		// The regions' banners: the map brings each into view once its first level is open.
		for (int stage = 1; stage <= 5; stage++)
		{
			string name = "Stage" + stage;
			Build.Prefab("WorldMap/" + name, () => Build.Add<Placed>(name).gameObject);
		}
		Build.Prefab("WorldMap/LevelWhenOver", LevelWhenOverPrefab);
	}

	/// <summary>The "Level N" label shown over a dot; it starts transparent.</summary>
	static GameObject LevelWhenOverPrefab()
	{
		UIButton label = Build.Button("LevelWhenOver", null);
		label.SetColor(new Color(1f, 1f, 1f, 0f));
		label.spriteText.SetColor(new Color(1f, 1f, 1f, 0f));
		return label.gameObject;
	}

	static void Scene()
	{
		GameObject root = Build.Object("WorldMapRoot");
		WorldMap map = Build.Add<WorldMap>("WorldMap", root);
		Build.Add<UserInterface>("UserInterface", root);
		map.worldMapCam = Build.Add<Camera>("WorldMapCamera", root);
		map.particleCam = Build.Add<Camera>("ParticleCamera", root);
		map.cloudAnim = new[] { Build.Object("Cloud1", root).transform, Build.Object("Cloud2", root).transform };
		map.levelWhenOverHolder = Build.Object("LevelWhenOverHolder", root);
		map.endOfDemo = Build.Object("EndOfDemo", root);
		map.endOfDemo.transform.localPosition = new Vector3(0f, -1000f, 0f);
		map.animClickParticle = new[] { Build.Add<PackedSprite>("ClickParticle1", root), Build.Add<PackedSprite>("ClickParticle2", root) };
		GameObject dots = Build.Object("Dots", root);
		map.dotLevelStat = new GameObject[45];
		for (int level = 1; level <= 45; level++)
		{
			UIButton dot = Build.Button("LevelDot" + level, dots);
			dot.transform.localPosition = new Vector3(-440f + 20f * level, (level % 5) * 60f - 120f, 0f);
			map.dotLevelStat[level - 1] = Build.Object("LevelStat" + level, dot.gameObject);
			map.dotLevelStat[level - 1].AddComponent<MeshRenderer>();
		}
		map.dotLevelEditor = Build.Button("LevelEditor", dots, "Editor");
		map.playBtn = Build.Button("PlayButton", root, "Play");
		map.menuBtn = Build.Button("MenuButton", root, "Menu");
		Scenes.Overlays(root);
	}
}
