// Stand-in for Unity's GUI (immediate-mode controls, nothing is drawn and no pointer reaches them),
// LayerMask and the script attributes HideInInspector and RequireComponent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) => false;
		public static string TextArea(Rect position, string text) => text;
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
