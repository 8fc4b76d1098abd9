// Stand-in for Unity's UnityEngine.Resources and TextAsset: a prefab the host registered with
// Engine.RegisterPrefab, else a file under Resources/ beside the program (.txt/.bytes/.json/.xml
// give a TextAsset, .png/.jpg a Texture), else null.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found = Engine.Prefab(path) ?? FromFile(path);
			if (found is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}

		static Object FromFile(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
			foreach (string ext in new[] { ".txt", ".bytes", ".json", ".xml" })
				if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
			foreach (string ext in new[] { ".png", ".jpg" })
				if (File.Exists(file + ext)) return new Texture { name = name };
			return null;
		}

		// Nothing loaded from files is cached and prefab templates stay, so there is nothing to free.
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] data) => this.data = data;

		public byte[] bytes => data;
		public string text => new StreamReader(new MemoryStream(data)).ReadToEnd();
	}
}
