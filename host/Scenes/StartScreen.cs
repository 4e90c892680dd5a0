/*
 * Builds the start scene in code: a camera, the transition manager and the UI manager, then a main
 * menu of two buttons hooked through OnUse, then the decoration. Play switches to SELECT_SCREEN,
 * and Options sets the UI manager's paused state directly. UIStartScreen keeps the menu so focus
 * can be given back to it later.
 */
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
			// The lambda captures ui, so this button uses the manager created in this same Build.
			Button("Options", menu, go => ui.SetPausedDirect(true));
			root.Add<UIStartScreen>().main_menu = menu;
			Decor(root);
		}

		/// <summary>The moving decoration: a wobbling title, two dancing podes, stunned stars and the credits roll.</summary>
		static void Decor (GameObject root) {
			GameObject title = B.Go("Title", root).At(0, 3f);
			GameKit.Svg(title, "title");
			title.Add<MeshWobbler>();
			// Two podes mirrored at x -5 and 5, each with a 4-frame pode animation and its own
			// copy of the player colours.
			foreach (float x in new[] { -5f, 5f }) {
				GameObject pode = B.Go("DancingPode", root).At(x, -2f);
				B.Svgr(pode, "pode");
				pode.Add<SVGImporter.SVGFrameAnimator>().frames = B.Frames("pode", 4);
				pode.Add<UIDancingPode>().Set("colours", (Color[])Prefabs.PlayerColors.Clone());
			}
			B.Go("Stars", root).At(0, -3f).Add<StunnedStars>()
				.Set("star", PlayerLoop.MakePrefab(() => B.Svgr(B.Go("Star"), "star").gameObject).transform)
				.Set("numStars", 3).Set("radius", 0.5f).Set("rotationSpeed", 2f);
			GameObject credits = PauseMenuPrefab.Ui("Credits", root);
			GameObject roll = PauseMenuPrefab.Ui("Roll", credits, typeof(TMPro.TextMeshProUGUI));
			roll.GetComponent<TMPro.TextMeshProUGUI>().text = "a game by\nthe team";
			ScrollingCredits sc = credits.Add<ScrollingCredits>();
			sc.roller = roll.transform;
			sc.scroll_speed = 40;
		}

		static void Button (string name, GameObject menu, System.Action<GameObject> use) {
			GameObject go = PauseMenuPrefab.Ui(name, menu, typeof(Button), typeof(UISelectableUGUI));
			// The label shows the button name in lower case, so Play gives play.
			PauseMenuPrefab.Ui("Label", go, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>().text = name.ToLowerInvariant();
			OnUse.Hook(go, use);
		}
	}
}
