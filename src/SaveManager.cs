/*
 * Wraps PlayerPrefs and notes whether SetFloat ran since the last Save, so Unmount writes to disk
 * only when something was set.
 */
using UnityEngine;

public static class SaveManager {

	static bool pending;

	public static bool HasKey (string key) {
		return PlayerPrefs.HasKey(key);
	}

	public static float GetFloat (string key, float defaultValue) {
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat (string key, float value) {
		PlayerPrefs.SetFloat(key, value);
		pending = true;
	}

	public static void Save () {
		PlayerPrefs.Save();
		pending = false;
	}

	public static void Unmount () {
		if (pending) {
			Save();
		}
	}
}
