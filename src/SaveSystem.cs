using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Persistent key-value store of the game state. The saved state is read on first access; listeners
/// hear of that load on the next frame, once the scene has subscribed. The file is plain text, one
/// "key TAB value" line per entry, in Application.persistentDataPath.
/// </summary>
public static class SaveSystem
{
	#region Constants
	const string FILE_NAME = "GameState.sav";
	const string HEADER_PREFIX = "#";
	#endregion

	#region Events
	public static event Action on_load_game_state_started_event = null;
	public static event Action<bool> on_load_game_state_finished_event = null;
	#endregion

	#region Attributes
	static Dictionary<string, string> s_values = new Dictionary<string, string>();
	static bool s_loaded = false;
	#endregion

	#region Properties
	static string FilePath { get { return Path.Combine(Application.persistentDataPath, FILE_NAME); } }
	#endregion

	#region Public Methods
	public static int get_int(string key, int default_value = 0)
	{
		int value;
		return int.TryParse(get_raw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : default_value;
	}
	public static void set_int(string key, int value)
	{
		set_raw(key, value.ToString(CultureInfo.InvariantCulture));
	}
	public static float get_float(string key, float default_value = 0f)
	{
		float value;
		return float.TryParse(get_raw(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : default_value;
	}
	public static void set_float(string key, float value)
	{
		set_raw(key, value.ToString("R", CultureInfo.InvariantCulture));
	}
	public static bool get_bool(string key, bool default_value = false)
	{
		string raw = get_raw(key);
		return raw == null ? default_value : raw == "1";
	}
	public static void set_bool(string key, bool value)
	{
		set_raw(key, value ? "1" : "0");
	}
	public static DateTime get_date(string key, DateTime default_value = default(DateTime))
	{
		long value;
		return long.TryParse(get_raw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? DateTime.FromBinary(value) : default_value;
	}
	public static void set_date(string key, DateTime value)
	{
		set_raw(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
	}
	public static bool has_key(string key, SaveKeyType type = SaveKeyType.Other)
	{
		ensure_loaded();
		return s_values.ContainsKey(key);
	}
	public static void delete_key(string key)
	{
		ensure_loaded();
		s_values.Remove(key);
	}
	/// <summary>
	/// Writes every entry to disk under the state's name; a temporary file keeps the old state intact
	/// until the new one is complete.
	/// </summary>
	public static void save_game_state(string name)
	{
		ensure_loaded();
		StringBuilder text = new StringBuilder();
		text.Append(HEADER_PREFIX).Append(name).Append('\n');
		foreach (KeyValuePair<string, string> entry in s_values)
			text.Append(entry.Key).Append('\t').Append(entry.Value).Append('\n');

		Directory.CreateDirectory(Application.persistentDataPath);
		string temp_path = FilePath + ".tmp";
		File.WriteAllText(temp_path, text.ToString(), Encoding.UTF8);
		File.Copy(temp_path, FilePath, true);
		File.Delete(temp_path);
	}
	#endregion

	#region Private Methods
	static string get_raw(string key)
	{
		ensure_loaded();
		string value;
		return s_values.TryGetValue(key, out value) ? value : null;
	}
	static void set_raw(string key, string value)
	{
		ensure_loaded();
		s_values[key] = value;
	}
	static void ensure_loaded()
	{
		if (s_loaded)
			return;

		s_loaded = true;
		bool success = read_file();
		GameObject announcer = new GameObject("SaveSystem");
		announcer.AddComponent<LoadAnnouncer>().Success = success;
	}
	/// <summary>
	/// A missing file is a fresh start and counts as a success; an unreadable one does not and leaves
	/// the state empty.
	/// </summary>
	static bool read_file()
	{
		s_values.Clear();
		if (!File.Exists(FilePath))
			return true;

		try
		{
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				if (line.Length == 0 || line.StartsWith(HEADER_PREFIX))
					continue;

				int tab = line.IndexOf('\t');
				if (tab < 0)
					throw new FormatException("Bad save line: " + line);

				s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
			return true;
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.Log("SaveSystem: load failed: " + exception.Message);
			s_values.Clear();
			return false;
		}
	}
	#endregion

	/// <summary>
	/// Raises the load events of the start-up load in its first frame, then goes away.
	/// </summary>
	class LoadAnnouncer : MonoBehaviour
	{
		public bool Success { get; set; }

		void Update()
		{
			Destroy(gameObject);
			if (on_load_game_state_started_event != null)
				on_load_game_state_started_event();
			if (on_load_game_state_finished_event != null)
				on_load_game_state_finished_event(Success);
		}
	}
}
