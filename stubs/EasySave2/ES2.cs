// Stand-in for Easy Save 2's ES2: a tagged value ("file?tag=name") is one entry of a JSON object
// kept in that file, serialized with Newtonsoft.Json; raw bytes are written to the file as they
// are. Relative paths are under Application.persistentDataPath, absolute ones are used as given.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES2
{
	public static void Save<T>(T data, string identifier)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		JObject entries = File.Exists(file) ? ReadEntries(file) : new JObject();
		entries[tag] = JToken.FromObject(data);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, entries.ToString());
	}

	/// <summary>
	/// Throws when the file or the tag is missing, or the file is not a tagged file.
	/// </summary>
	public static T Load<T>(string identifier)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		JToken value = ReadEntries(file)[tag];
		if (value == null)
			throw new KeyNotFoundException("No tag \"" + tag + "\" in " + file);
		return value.ToObject<T>();
	}

	/// <summary>
	/// Without a tag: whether the file exists. With a tag: whether the file holds that tag.
	/// </summary>
	public static bool Exists(string identifier)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		if (!File.Exists(file))
			return false;
		return tag == null || ReadEntries(file)[tag] != null;
	}

	/// <summary>
	/// Without a tag the whole file goes; with a tag only that entry.
	/// </summary>
	public static void Delete(string identifier)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		if (tag == null)
		{
			File.Delete(file);
		}
		else if (File.Exists(file))
		{
			JObject entries = ReadEntries(file);
			entries.Remove(tag);
			File.WriteAllText(file, entries.ToString());
		}
	}

	public static void SaveRaw(byte[] bytes, string path)
	{
		string file = FullPath(path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, bytes);
	}

	public static byte[] LoadRaw(string path)
	{
		return File.ReadAllBytes(FullPath(path));
	}

	static void Split(string identifier, out string file, out string tag)
	{
		int mark = identifier.IndexOf("?tag=", System.StringComparison.Ordinal);
		file = FullPath(mark < 0 ? identifier : identifier.Substring(0, mark));
		tag = mark < 0 ? null : identifier.Substring(mark + 5);
	}

	static string FullPath(string path)
	{
		return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
	}

	static JObject ReadEntries(string file)
	{
		// Strings are kept as written, not turned into dates.
		using (JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(file))))
		{
			reader.DateParseHandling = DateParseHandling.None;
			return JObject.Load(reader);
		}
	}
}
