// Stand-in for Anti-Cheat Toolkit 1.x's ObscuredPrefs: plain PlayerPrefs underneath (a long as its decimal
// text, a bool as 0/1); a missing key gives 0, "", false or the default asked for.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static float GetFloat(string key) { return PlayerPrefs.GetFloat(key); }
		public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
		public static string GetString(string key) { return PlayerPrefs.GetString(key); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static bool GetBool(string key) { return PlayerPrefs.GetInt(key) != 0; }
		public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

		public static long GetLong(string key)
		{
			long value;
			long.TryParse(PlayerPrefs.GetString(key), out value);
			return value;
		}

		public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString()); }
	}
}
