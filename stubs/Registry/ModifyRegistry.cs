// Stand-in for the Windows registry access class Utility2.ModifyRegistry.ModifyRegistry: the
// values of the game's registry sub key are lines "NAME=value" in registry.txt under
// Application.persistentDataPath. Nothing here writes a value.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Utility2.ModifyRegistry
{
	public class ModifyRegistry
	{
		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "registry.txt"); }
		}

		/// <summary>
		/// The value, or null when the value or the whole sub key is absent. Names ignore case, as
		/// in the registry.
		/// </summary>
		public string Read(string keyName)
		{
			if (!File.Exists(FilePath))
				return null;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				if (IsValue(line, keyName))
					return line.Substring(keyName.Length + 1);
			}
			return null;
		}

		public void DeleteKey(string keyName)
		{
			if (!File.Exists(FilePath))
				return;
			List<string> kept = new List<string>();
			foreach (string line in File.ReadAllLines(FilePath))
			{
				if (!IsValue(line, keyName))
					kept.Add(line);
			}
			File.WriteAllLines(FilePath, kept);
		}

		/// <summary>
		/// Removes the sub key with every value in it.
		/// </summary>
		public void DeleteSubKeyTree()
		{
			File.Delete(FilePath);
		}

		static bool IsValue(string line, string keyName)
		{
			return line.Length > keyName.Length && line[keyName.Length] == '='
				&& string.Compare(line, 0, keyName, 0, keyName.Length, StringComparison.OrdinalIgnoreCase) == 0;
		}
	}
}
