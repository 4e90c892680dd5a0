/*
 * Passes the language name straight to Lean Localization's SetCurrentLanguageAll.
 */
using Lean.Localization;

public static class LOCALISER {

	public static void SET_LANG (string lang) {
		LeanLocalization.SetCurrentLanguageAll(lang);
	}
}
