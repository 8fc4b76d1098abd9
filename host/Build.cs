using System;
using UnityEngine;

/// <summary>
/// Shorthands for the scene builders: what a Unity scene or prefab file would hold.
/// </summary>
public static class Build
{
	public static GameObject Object(string name, GameObject parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		if (tag != null)
			go.tag = tag;
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null, string tag = null) where T : Component
	{
		return Object(name, parent, tag).AddComponent<T>();
	}

	/// <summary>A tappable control with its collider and label, as EZ GUI's prefabs have.</summary>
	public static T Control<T>(string name, GameObject parent, string text = "") where T : AutoSpriteControlBase
	{
		GameObject go = Object(name, parent);
		go.AddComponent<BoxCollider>();
		T control = go.AddComponent<T>();
		control.spriteText = Add<SpriteText>(name + "Text", go);
		control.Text = text;
		return control;
	}

	public static UIButton Button(string name, GameObject parent, string text = "")
	{
		return Control<UIButton>(name, parent, text);
	}

	public static UIStateToggleBtn Toggle(string name, GameObject parent, params string[] states)
	{
		UIStateToggleBtn toggle = Control<UIStateToggleBtn>(name, parent);
		toggle.states = states;
		return toggle;
	}

	public static SpriteText Text(string name, GameObject parent, string text = "")
	{
		SpriteText label = Add<SpriteText>(name, parent);
		label.Text = text;
		return label;
	}

	/// <summary>An ex2D sprite; transparent ones are the fade overlays that scenes start with.</summary>
	public static exSprite Sprite(string name, GameObject parent, string tag = null, float alpha = 1f)
	{
		exSprite sprite = Add<exSprite>(name, parent, tag);
		sprite.color = new Color(1f, 1f, 1f, alpha);
		return sprite;
	}

	/// <summary>A prefab that Resources.Load(path) gives, built once as an asset.</summary>
	public static void Prefab(string path, Func<GameObject> build)
	{
		Engine.RegisterPrefab(path, build);
	}

	public static Transform Template(string path)
	{
		return ((GameObject)Resources.Load(path)).transform;
	}

	/// <summary>The scene's "PoolObject" spawn pool, that pop-ups spawn from and go back to.</summary>
	public static void Pool(GameObject parent = null)
	{
		Add<PathologicalGames.SpawnPool>("PoolObject", parent);
	}
}
