using UnityEngine;
using UnityEngine.UI;

namespace Host {
	/// <summary>START_SCREEN: the main menu (play, options) and the UI manager whose pause menu is the options.</summary>
	public static class StartScreen {
		public static void Build () {
			Prefabs.MainCamera(false);
			Prefabs.EnsureTransitionManager();
			UIManager ui = Prefabs.UI();
			GameObject root = B.Go("StartScreen");
			GameObject menu = B.Go("MainMenu", root);
			Button("Play", menu, go => TransitionManager.instance.SwitchScene("SELECT_SCREEN"));
			Button("Options", menu, go => UIManager.SetPaused(true));
			root.Add<UIStartScreen>().main_menu = menu;
		}

		static void Button (string name, GameObject menu, System.Action<GameObject> use) {
			GameObject go = PauseMenuPrefab.Ui(name, menu, typeof(Button), typeof(UISelectableUGUI));
			PauseMenuPrefab.Ui("Label", go, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>().text = name.ToLowerInvariant();
			OnUse.Hook(go, use);
		}
	}
}
