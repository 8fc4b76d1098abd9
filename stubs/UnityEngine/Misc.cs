// Stand-in for Unity's GUI (immediate-mode controls, nothing is drawn and no pointer reaches them:
// the host presses a Button by its caption with GUI.Press, and GUI.TextAreas keeps the texts of the
// text areas drawn in the latest OnGUI pass), LayerMask and the script attributes HideInInspector
// and RequireComponent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static string pressed;
		static readonly List<string> textAreas = new List<string>();

		// True once, for the first Button of the next OnGUI pass whose caption is the pressed one.
		public static bool Button(Rect position, string text)
		{
			if (pressed == null || text != pressed)
				return false;
			Engine.Output?.Invoke("[gui] press " + pressed);
			pressed = null;
			return true;
		}

		public static string TextArea(Rect position, string text)
		{
			textAreas.Add(text);
			return text;
		}

		// Host-facing: press the button so captioned during the next OnGUI pass.
		public static void Press(string caption) => pressed = caption;

		// Host-facing: the texts of the text areas drawn in the latest OnGUI pass.
		public static IList<string> TextAreas => textAreas.AsReadOnly();

		internal static void BeginPass() => textAreas.Clear();

		// A press that no button of the pass took is refused.
		internal static void EndPass()
		{
			if (pressed != null)
				Engine.Output?.Invoke("[gui] press " + pressed + " refused: no button so captioned");
			pressed = null;
		}

		internal static void Reset()
		{
			pressed = null;
			textAreas.Clear();
		}
	}

	public struct LayerMask
	{
		internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		public int value;

		// Unity's built-in layers keep their numbers; other names get the user layers from 8 in order of first use.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
			}
			if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = 8 + layers.Count;
			return layer;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type requiredComponent) => type = requiredComponent;
	}
}
