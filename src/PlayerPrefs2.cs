using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// The game's own settings and progress store. Values live in memory, are read from one file under
/// Application.persistentDataPath on first use, and Flush writes that file back.
/// </summary>
public static class PlayerPrefs2 {
	static Hashtable values;
	static string loadedFrom;

	static string path {
		get { return Path.Combine(Application.persistentDataPath, "prefs2.json"); }
	}

	static Hashtable data {
		get {
			// Read again when the data folder changes.
			if (values == null || loadedFrom != path) {
				loadedFrom = path;
				values = File.Exists(path) ? MiniJSON.JsonDecode(File.ReadAllText(path)) as Hashtable : null;
				if (values == null) values = new Hashtable();
			}
			return values;
		}
	}

	public static bool HasKey(string key) {
		return data.ContainsKey(key);
	}

	public static int GetInt(string key) {
		return HasKey(key) ? System.Convert.ToInt32(data[key]) : 0;
	}

	public static void SetInt(string key, int value) {
		data[key] = value;
	}

	public static string GetString(string key) {
		return HasKey(key) ? System.Convert.ToString(data[key]) : "";
	}

	public static void SetString(string key, string value) {
		data[key] = value;
	}

	public static void Flush() {
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(path, MiniJSON.JsonEncode(data));
	}
}
