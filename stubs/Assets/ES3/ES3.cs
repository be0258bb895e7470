// Stand-in for the Easy Save 3 asset: each key's value is kept as JSON in a file under
// Application.persistentDataPath (SaveFile.es3 when no file is named).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
	private const string DEFAULT_FILE = "SaveFile.es3";

	private static string GetPath(string filePath)
	{
		return Path.Combine(Application.persistentDataPath, filePath ?? DEFAULT_FILE);
	}

	private static JObject ReadFile(string filePath)
	{
		string path = GetPath(filePath);
		return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
	}

	public static void Save<T>(string key, T value, string filePath = null)
	{
		JObject file = ReadFile(filePath);
		// Keeps the value's bare JSON under its key, unlike Easy Save 3, which stores each value
		// together with its type name, so their files differ.
		file[key] = JToken.FromObject(value);
		File.WriteAllText(GetPath(filePath), file.ToString(Formatting.Indented));
	}

	public static T Load<T>(string key, string filePath = null)
	{
		JToken value;
		if (!ReadFile(filePath).TryGetValue(key, out value))
		{
			throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + (filePath ?? DEFAULT_FILE) + "\"");
		}
		return value.ToObject<T>();
	}

	public static bool KeyExists(string key, string filePath = null)
	{
		return ReadFile(filePath).ContainsKey(key);
	}

	public static bool FileExists(string filePath = null)
	{
		return File.Exists(GetPath(filePath));
	}

	public static void DeleteKey(string key, string filePath = null)
	{
		JObject file = ReadFile(filePath);
		if (file.Remove(key))
		{
			File.WriteAllText(GetPath(filePath), file.ToString(Formatting.Indented));
		}
	}
}
