// Stands in for Lean.Localization's LeanLocalization: the current language and a phrase table per language.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization {
	public class LeanLocalization : MonoBehaviour {
		static readonly Dictionary<string, Dictionary<string, string>> phrases = new Dictionary<string, Dictionary<string, string>>();

		static string currentLanguage = "English";

		public static void SetCurrentLanguageAll (string newLanguage) {
			currentLanguage = newLanguage;
		}

		public static string GetFirstCurrentLanguage () {
			return currentLanguage;
		}

		public static void SetPhrase (string language, string name, string text) {
			Dictionary<string, string> table;
			if (!phrases.TryGetValue(language, out table)) phrases[language] = table = new Dictionary<string, string>();
			table[name] = text;
		}

		// An untranslated phrase shows its name, so the text is never blank.
		public static string GetTranslationText (string name) {
			Dictionary<string, string> table;
			string text;
			if (currentLanguage != null && phrases.TryGetValue(currentLanguage, out table) && table.TryGetValue(name, out text)) return text;
			return name;
		}
	}
}
