using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Starts the game at its first scene and carries out the start's commands.
/// </summary>
public static class Player
{
	public const string FirstScene = "ASplashScreen";

	/// <summary>Registers every scene and prefab, points the data folders, loads the first scene.</summary>
	public static void Start()
	{
		Engine.Reset();
		string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		if (!string.IsNullOrEmpty(data))
			Engine.PersistentDataPath = data;
		string display = Environment.GetEnvironmentVariable("GAME_DISPLAY");
		if (!string.IsNullOrEmpty(display))
		{
			string[] size = display.Split('x');
			Engine.DisplayWidth = int.Parse(size[0]);
			Engine.DisplayHeight = int.Parse(size[1]);
		}
		Engine.HasAudioDevice = Environment.GetEnvironmentVariable("GAME_AUDIO") != "none";
		Input.SetMousePosition(new Vector3(Engine.DisplayWidth / 2, Engine.DisplayHeight / 2, 0f));
		Scenes.Register();
		Engine.LoadFirstScene(FirstScene);
	}

	/// <summary>Carries out one command; false on quit.</summary>
	public static bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (verb)
		{
		case "wait":
			Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "click":
			if (UIManager.instance.Find(arg) != null)
			{
				UIManager.instance.Tap(arg);
				Engine.Step();
			}
			else
			{
				// No EZ GUI control so named: press the GUI button with that caption (the press
				// frame, then the frame that draws its outcome).
				GUI.Press(arg);
				Engine.Step();
				Engine.Step();
			}
			break;
		case "pointer":
			string[] at = arg.Split(' ');
			Input.SetMousePosition(new Vector3(float.Parse(at[0], CultureInfo.InvariantCulture), float.Parse(at[1], CultureInfo.InvariantCulture), 0f));
			Engine.Step();
			break;
		case "over":
			UIManager.instance.Hover(arg);
			Engine.Step();
			break;
		case "off":
			UIManager.instance.Hover(null);
			Engine.Step();
			break;
		case "drag":
			int cut = arg.LastIndexOf(' ');
			UIManager.instance.Drag(arg.Substring(0, cut), float.Parse(arg.Substring(cut + 1), CultureInfo.InvariantCulture));
			Engine.Step();
			break;
		case "type":
			UIManager.instance.Type(arg);
			Engine.Step();
			break;
		case "key":
			// A chord "LeftControl+LeftShift+F1": every key pressed in the same frame.
			foreach (string key in arg.Split('+'))
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key.Trim()));
			Engine.Step();
			Engine.Step();
			break;
		case "mouse":
			Input.ClickMouse(0);
			Engine.Step();
			Engine.Step();
			break;
		case "screen":
			Engine.Output(Screen());
			break;
		case "quit":
			return false;
		default:
			Engine.Output("[host] unknown command: " + line);
			break;
		}
		return true;
	}

	/// <summary>The active objects of the scene that are shown (no hidden sprite, no renderer switched off)
	/// with their visible texts, sprites partly shown, toggle states, slider and progress bar values, in the level
	/// editor the layout it saved last (EditorStructure.editor), then the text areas of the latest OnGUI pass.</summary>
	static string Screen()
	{
		var text = new StringBuilder("[host] scene " + Application.loadedLevelName + ":");
		foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
		{
			SpriteRoot sprite = go.GetComponent<SpriteRoot>();
			SpriteText label = go.GetComponent<SpriteText>();
			if (sprite != null && sprite.IsHidden() || label != null && label.IsHidden() || go.renderer != null && !go.renderer.enabled)
				continue;
			text.Append("\n  ").Append(go.name);
			if (label != null && label.color.a > 0f && !string.IsNullOrEmpty(label.Text))
				text.Append(" \"").Append(label.Text).Append('"');
			// A sprite on its way in or out (a stage item's highlight blinking, red on what blocks a path).
			if (sprite != null && sprite.color.a > 0f && sprite.color.a < 1f)
				text.Append(" [alpha ").Append(sprite.color.a.ToString("0.00", CultureInfo.InvariantCulture)).Append(sprite.color.r > 0.5f && sprite.color.g < 0.5f ? " red]" : "]");
			UIStateToggleBtn toggle = go.GetComponent<UIStateToggleBtn>();
			if (toggle != null)
				text.Append(" [").Append(toggle.StateName).Append(']');
			AutoSpriteControlBase control = go.GetComponent<AutoSpriteControlBase>();
			if (control != null && !control.controlIsEnabled)
				text.Append(" [disabled]");
			if (go.GetComponent<Camera>() != null || go.GetComponent<Placed>() != null)
				text.Append(" at ").Append(go.transform.localPosition);
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null)
				text.Append(" [").Append(slider.Value.ToString(CultureInfo.InvariantCulture)).Append(']');
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			if (bar != null)
				text.Append(" [").Append(bar.Value.ToString(CultureInfo.InvariantCulture)).Append(']');
		}
		if (GlobalDefines.Instance.GameStatus == GameStatus.Editor)
			foreach (Item item in EditorStructure.editor)
				text.Append(string.Format(CultureInfo.InvariantCulture,
					"\n  saved {0} {1} at ({2:0.0}, {3:0.0}, {4:0.0}): needs {5} worker, {6} food, {7} wood, {8} gold, {9} stone, {10} mana; gives {11}+{12}; poison {13}, hidden {14}, max upgrade {15}, objective {16}, {17}",
					item.part, item.name, item.x, item.y, item.z, item.needWorker, item.needFood, item.needWood, item.needGold, item.needStone,
					item.needMana, item.give, item.give2, item.poison, item.hidden, item.maxUpgrade, item.setObjective, item.stat));
		foreach (string area in GUI.TextAreas)
			text.Append("\n  GUI text area:").Append(area.Length == 0 || area.StartsWith("\n") ? "" : "\n").Append(area);
		return text.ToString();
	}
}

/// <summary>
/// Marks an object that the game shows or keeps out of view by where it puts it (the world map's
/// banners wait at y = -1000): `screen` prints its place, as it does a camera's.
/// </summary>
public class Placed : Component { }
