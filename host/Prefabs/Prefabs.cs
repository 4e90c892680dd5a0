using System.Collections.Generic;
using Rewired;
using Rewired.Data;
using UnityEngine;

namespace Host {
	/// <summary>
	/// The prefabs the scenes instantiate, built once per Boot.Init, and the objects every scene shares.
	/// </summary>
	public static class Prefabs {
		public static GameObject Player;
		public static GameObject UnspawnedPlayer;
		public static GameObject TransitionManager;
		public static GameObject PauseMenu;
		public static GameObject PlayerPersistence;

		public static Color[] PlayerColors = {
			B.Hex("F23355"), B.Hex("33A5F2"), B.Hex("F2C433"), B.Hex("5CD65C")
		};
		/// <summary>The colours a player can cycle through; the four start colours come first.</summary>
		public static List<Color> PlayerColours = new List<Color>(PlayerColors) {
			B.Hex("A64DFF"), B.Hex("FF8C1A")
		};
		public static string[] PlayerNames = { "pip 1", "pip 2", "pip 3", "pip 4" };

		public static void Build () {
			Player = PlayerLoop.MakePrefab(PlayerPrefab.Build);
			UnspawnedPlayer = PlayerLoop.MakePrefab(BuildUnspawnedPlayer);
			TransitionManager = PlayerLoop.MakePrefab(BuildTransitionManager);
			PauseMenu = PlayerLoop.MakePrefab(PauseMenuPrefab.Build);
			// Kept inactive as in the scenes: it wakes on the first pause, after UIManager.Start named the scene.
			PauseMenu.SetActive(false);
			PlayerPersistence = PlayerLoop.MakePrefab(() => B.Go("PlayerPersistence", null, typeof(PersistentPlayerInfo)));
		}

		/// <summary>
		/// The Rewired input manager with its data: the action table, four players, and the map categories (the menu's
		/// starts off); it is kept across scene loads, as its inspector option says.
		/// </summary>
		public static GameObject EnsureInputManager () {
			InputManager im = Object.FindObjectOfType<InputManager>();
			if (im != null) return im.gameObject;
			GameObject go = B.Go("Rewired Input Manager");
			im = go.Add<InputManager>();
			im.actions = new List<InputAction> {
				Action("Move Horizontal", 0, 0), Action("Jump", 1, 0), Action("Dash", 2, 0), Action("Slam", 3, 0),
				Action("Kick", 4, 0), Action("Pause", 15, 0), Action("Unpause", 18, 1)
			};
			im.playerCount = 4;
			im.mapCategories = new List<InputMapCategory> {
				new InputMapCategory { id = 0, name = "Default" }, new InputMapCategory { id = 1, name = "Menu", enabledAtStart = false }
			};
			go.Add<UserDataStore_PlayerPrefs>();
			Object.DontDestroyOnLoad(go);
			return go;
		}

		static InputAction Action (string name, int id, int category) {
			return new InputAction { name = name, id = id, categoryId = category };
		}

		/// <summary>The scene's copy of the transition manager (with the music), unless one was kept from an earlier scene.</summary>
		public static void EnsureTransitionManager () {
			if (Object.FindObjectOfType<global::TransitionManager>() == null) Object.Instantiate(TransitionManager);
		}

		static GameObject BuildTransitionManager () {
			GameObject go = B.Go("TransitionManager");
			go.Add<Camera>().enabled = false;
			go.Add<AudioSource>();
			go.Add<MusicController>()
				.Set("tracks", new[] { B.Clip("main_tracks") })
				.Set("menu_music", B.Clip("menu_music"))
				.Set("select_music", B.Clip("select_music"));
			GameObject exit = B.Go("ExitTransition", go, typeof(ParticleSystem));
			GameObject enter = B.Go("EnterTransition", go, typeof(ParticleSystem));
			SetDuration(exit.GetComponent<ParticleSystem>(), 0.75f);
			SetDuration(enter.GetComponent<ParticleSystem>(), 0.75f);
			TransitionManager tm = go.Add<TransitionManager>();
			tm.psExitLevel = exit.Add<UIExitLevelTransition>();
			tm.psEnterLevel = enter.Add<UIEnterLevelTransition>();
			tm.fader = B.Svgr(B.Go("Fader", go), "fader");
			return go;
		}

		static void SetDuration (ParticleSystem ps, float duration) {
			ParticleSystem.MainModule m = ps.main;
			m.duration = duration;
		}

		static GameObject BuildUnspawnedPlayer () {
			GameObject go = B.Go("UnspawnedPlayer");
			go.Add<UnspawnedPlayer>()
				.Set("headRenderer", B.Svgr(B.Go("Head", go), "unspawned_head"))
				.Set("hat", B.Svgr(B.Go("Hat", go), "unspawned_hat"));
			return go;
		}

		/// <summary>Main camera (tagged), the event system and the UI manager with its pause menu prefab.</summary>
		public static Camera MainCamera (bool smooth) {
			GameObject cam = B.Go("Main Camera", null, typeof(Camera)).Tag("MainCamera").At(0, 0, -10);
			if (smooth) cam.Add<SmoothCamera>().isStatic = true;
			return cam.GetComponent<Camera>();
		}

		public static UIManager UI () {
			B.Go("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));
			GameObject go = B.Go("UIManager", null, typeof(AudioSource));
			return go.Add<UIManager>()
				.Set("UICam", B.Go("UICamera", go, typeof(Camera)).GetComponent<Camera>())
				.Set("pauseMenu", PauseMenu.transform)
				.Set("select_button", B.Clip("select_button"));
		}
	}
}
