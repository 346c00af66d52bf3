// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs, kept in memory.
using System.Collections.Generic;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public static class ObscuredPrefs {
		/// <summary>
		/// Kept in memory only, unlike ObscuredPrefs, which saves encrypted values through
		/// PlayerPrefs.
		/// </summary>
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		static T Get<T>(string key, T missing){ return prefs.TryGetValue(key, out object v) ? (T)v : missing; }

		public static string GetString(string key){ return Get(key, ""); }
		public static int GetInt(string key){ return Get(key, 0); }
		public static bool GetBool(string key){ return Get(key, false); }
		public static void SetString(string key, string value){ prefs[key] = value; }
		public static void SetInt(string key, int value){ prefs[key] = value; }
		public static void SetBool(string key, bool value){ prefs[key] = value; }
		public static void DeleteAll(){ prefs.Clear(); }
	}
}
