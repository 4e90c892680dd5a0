using System;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	/// <summary>
	/// The pause/options menu UIManager instantiates: General, Options, Audio, Video, Controls and Switch screens.
	/// Each element's OnUse does what its UnityEvent does in the scene.
	/// </summary>
	public static class PauseMenuPrefab {
		public static GameObject Build () {
			GameObject root = Ui("PauseMenu", null);
			root.Add<AudioManager>();
			UIPauseMenu pm = root.Add<UIPauseMenu>();
			pm.selectIndicator = (RectTransform)Ui("SelectIndicator", root).transform;

			GameObject general = Screen("General", root);
			GameObject resume = Sel("Resume", general, go => Menu(go).Unpause());
			Sel("Options", general, go => Menu(go).SelectScreen(Find(go, "Options")));
			Sel("ExitToMenu", general, go => Menu(go).Exit2Menu());
			Sel("ExitToSelection", general, go => Menu(go).Exit2Selection());
			// Hidden until OnEnable shows it: the start screen opens straight into Options.
			general.SetActive(false);

			GameObject options = Screen("Options", root);
			Sel("Audio", options, go => Menu(go).SelectScreen(Find(go, "Audio")));
			Sel("Video", options, go => Menu(go).SelectScreen(Find(go, "Video")));
			Sel("Controls", options, go => Menu(go).SelectScreen(Find(go, "Controls")));
			Sel("Back", options, go => Menu(go).SelectScreen(Find(go, "General")));

			GameObject audio = Screen("Audio", root);
			Slider master = Sel("Master", audio, go => Audio(go).SetMasterVolume(go.GetComponent<Slider>()), typeof(Slider)).GetComponent<Slider>();
			Slider music = Sel("Music", audio, go => Audio(go).SetMusicVolume(go.GetComponent<Slider>()), typeof(Slider)).GetComponent<Slider>();
			Slider sfx = Sel("SFX", audio, go => Audio(go).SetSFXVolume(go.GetComponent<Slider>()), typeof(Slider)).GetComponent<Slider>();
			Sel("Back", audio, go => Menu(go).SelectScreen(Find(go, "Options")));

			GameObject video = Screen("Video", root);
			GameObject res = Sel("Resolution", video, go => Menu(go).ResolutionChanged(go.GetComponent<Dropdown>().value), typeof(Dropdown));
			res.GetComponent<Dropdown>().template = (RectTransform)Ui("Template", res).transform;
			res.Add<ResolutionDropdown>();
			GameObject full = Sel("Fullscreen", video, go => Menu(go).SwitchFullScreen(go.GetComponent<Toggle>()), typeof(Toggle));
			full.Add<FullscreenToggle>();
			foreach (string lang in new[] { "English", "French", "German", "Spanish" }) {
				Sel(lang, video, go => global::TransitionManager.instance.SET_LANG(go.name));
			}
			Sel("Back", video, go => Menu(go).SelectScreen(Find(go, "Options")));

			// Rewired's control mapper screen: its buttons are plain uGUI ones styled by MuddleButton.
			GameObject controls = Screen("Controls", root);
			controls.Add<ThemedElement>().Set("_elements", new ThemedElement.ElementInfo[0]);
			GameObject back = Ui("Back", controls, typeof(Image), typeof(CustomButton));
			back.GetComponent<CustomButton>().image = back.GetComponent<Image>();
			Ui("Text", back, typeof(Text));
			Ui("Label", back, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "back";
			back.Add<MuddleButton>();
			back.Add<UISelectableUGUI>();
			OnUse.Hook(back, go => Menu(go).SelectScreen(Find(go, "Options")));
			controls.GetComponent<UIMenuScreen>().Set("FIRST_SELECTED", back);

			GameObject sw = Screen("Switch", root);
			Sel("Back", sw, go => Menu(go).SelectScreen(Find(go, "Options")));

			pm.Set("volMaster", master).Set("volMusic", music).Set("volSFX", sfx)
				.Set("FIRST_SELECTED", resume)
				.Set("screenGeneral", general).Set("screenOptions", options).Set("screenAudio", audio)
				.Set("screenVideo", video).Set("screenControls", controls).Set("screenSwitch", sw);
			pm.button_default = Color.white;
			pm.button_hover = B.Hex("F23355");
			return root;
		}

		static UIPauseMenu Menu (GameObject go) {
			return go.GetComponentInParent<UIPauseMenu>();
		}

		static AudioManager Audio (GameObject go) {
			return go.GetComponentInParent<AudioManager>();
		}

		static GameObject Find (GameObject go, string screen) {
			return Menu(go).transform.Find(screen).gameObject;
		}

		public static GameObject Ui (string name, GameObject parent, params Type[] comps) {
			return B.Under(new GameObject(name, typeof(RectTransform)), parent, comps);
		}

		/// <summary>A menu screen: a title and the first element it selects (the first Sel added).</summary>
		static GameObject Screen (string name, GameObject root) {
			GameObject s = Ui(name, root);
			GameObject title = Ui("Title", s, typeof(TextMeshPro));
			title.GetComponent<TextMeshPro>().text = name.ToLowerInvariant();
			s.Add<UIMenuScreen>().Set("title", title.transform);
			return s;
		}

		/// <summary>A UISelectable element: a label, a child tagged SelectionPoint, and its action.</summary>
		public static GameObject Sel (string name, GameObject parent, Action<GameObject> use, params Type[] comps) {
			GameObject go = Ui(name, parent, typeof(Button));
			foreach (Type t in comps) go.AddComponent(t);
			Ui("Label", go, typeof(TextMeshPro)).GetComponent<TextMeshPro>().text = name.ToLowerInvariant();
			Ui("SelectionPoint", go).Tag("SelectionPoint");
			go.Add<UISelectable>().Set("baseColor", Color.white).Set("hoverColor", B.Hex("F23355")).Set("pressColor", B.Grey);
			OnUse.Hook(go, use);
			UIMenuScreen screen = parent.GetComponent<UIMenuScreen>();
			if (screen != null && B.Get(screen, "FIRST_SELECTED") == null) {
				screen.Set("FIRST_SELECTED", go);
				screen.first_selection_point = go.transform.Find("SelectionPoint");
			}
			return go;
		}
	}
}
