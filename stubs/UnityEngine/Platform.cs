// Stand-in for Unity's platform services (Screen, Resolution, QualitySettings, SystemInfo, Application, PlayerPrefs).
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class Screen {
		static readonly Resolution[] modes = {
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 }
		};
		static Resolution current = modes[2];

		public static Resolution currentResolution { get { return current; } }
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

		public static void SetResolution (int width, int height, bool fullscreen) {
			current = new Resolution { width = width, height = height };
			fullScreen = fullscreen;
		}
	}

	public sealed class QualitySettings {
		static int level = 0;

		/// <summary>
		/// Always 0 here; Unity returns the current level chosen in the project's quality settings.
		/// </summary>
		public static int GetQualityLevel () { return level; }
	}

	public sealed class SystemInfo {
		public static string deviceName { get { return System.Environment.MachineName; } }
		public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}

	public sealed class Application {
		public static string persistentDataPath {
			get {
				string home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
				// On Linux, Unity places a company-name folder between unity3d and the product
				// folder.
				string root = string.IsNullOrEmpty(home) ? Path.GetTempPath() : Path.Combine(home, ".config", "unity3d");
				return Path.Combine(root, "PartyGame");
			}
		}
	}

	// Values live in memory; Save() writes them to PlayerPrefs.txt under Application.persistentDataPath,
	// which the first access of the next run reads back.
	public static class PlayerPrefs {
		static Dictionary<string, float> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, float> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, float>();
				if (File.Exists(FilePath)) {
					foreach (string line in File.ReadAllLines(FilePath)) {
						int tab = line.LastIndexOf('\t');
						if (tab > 0 && float.TryParse(line.Substring(tab + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
							values[line.Substring(0, tab)] = f;
					}
				}
				return values;
			}
		}

		public static bool HasKey (string key) { return Values.ContainsKey(key); }

		public static float GetFloat (string key, float defaultValue) {
			return Values.TryGetValue(key, out float f) ? f : defaultValue;
		}

		public static void SetFloat (string key, float value) { Values[key] = value; }

		/// <summary>
		/// The file is written only when Save is called here; Unity also saves PlayerPrefs when the
		/// application quits.
		/// </summary>
		public static void Save () {
			Directory.CreateDirectory(Application.persistentDataPath);
			var lines = new List<string>();
			foreach (var kv in Values) lines.Add(kv.Key + "\t" + kv.Value.ToString("R", CultureInfo.InvariantCulture));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
