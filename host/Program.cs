/*
 * Runs the game headless from the command line. Main reads the arguments and, when a seed is
 * given, seeds Random before Boot.Init. It then loads SPLASH and replays the input script, while a
 * sceneLoaded handler logs each scene load with its frame number. When the script ends,
 * State.Print writes one snapshot of the game's static managers and scene objects as fixed-format
 * lines, each printed only when the objects it reads exist. Exit code 2 means the script path was
 * missing or not found, and 0 means the run reached the end.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host {
	/// <summary>
	/// dotnet run --project host -- SCRIPT [--seed N] [--idle-timeout]: loads SPLASH, runs the input script frame by frame, prints what
	/// the game prints, each scene loaded, and the state at the end. --seed seeds Random for the whole run and makes
	/// N the first level's seed.
	/// </summary>
	public static class Program {
		public static int Main (string[] args) {
			string script = null;
			// Arguments are read in order. A --seed given as the last argument has no value to
			// take, so it falls through and becomes the script path. Any other non-flag argument
			// overwrites script, so the last one wins.
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--seed" && i + 1 < args.Length) {
					// int.Parse throws on a value that is not a whole number, which ends the run
					// before any scene loads. InitState comes before Boot.Init, so every Random
					// draw from the build onward follows the seed.
					int seed = int.Parse(args[++i]);
					UnityEngine.Random.InitState(seed);
					Boot.FirstLevelSeed = seed;
				} else if (args[i] == "--idle-timeout") GameMain.IdleTimeout = true;
				else script = args[i];
			}
			if (script == null || !File.Exists(script)) {
				Console.Error.WriteLine("usage: Host <input script> [--seed N] [--idle-timeout]");
				return 2;
			}
			InputScript input = InputScript.Load(script);
			Boot.Init();
			// The handler is attached before the first load so that load is logged too. If
			// LoadFirstScene returns without raising sceneLoaded, loaded stays false and the same
			// line is printed by hand, so the log always opens with SPLASH.
			bool loaded = false;
			SceneManager.sceneLoaded += (s, m) => {
				loaded = true;
				Console.WriteLine("== frame " + Time.frameCount + ": scene " + s.name + " loaded");
			};
			PlayerLoop.LoadFirstScene("SPLASH");
			if (!loaded) Console.WriteLine("== frame " + Time.frameCount + ": scene SPLASH loaded");
			input.Run();
			State.Print(Console.Out);
			return 0;
		}
	}

	/// <summary>What a job is checked by: scene, players and where, gift owner, leader, seed and rooms.</summary>
	public static class State {
		public static void Print (TextWriter o) {
			o.WriteLine("== state at frame " + Time.frameCount + " (" + Time.time.ToString("0.00") + " s)");
			o.WriteLine("scene: " + SceneManager.GetActiveScene().name);
			// Sorting by rewiredPlayerID keeps the listed order independent of the order
			// FindObjectsOfType returns.
			Player[] players = UnityEngine.Object.FindObjectsOfType<Player>().OrderBy(p => p.rewiredPlayerID).ToArray();
			// The joined count appears only on SELECT_SCREEN, and only when at least one player
			// has joined.
			o.WriteLine("players: " + players.Length + " active" + (PlayerCreator.joinedPlayers.Count > 0 && SceneManager.GetActiveScene().name == "SELECT_SCREEN" ? ", " + PlayerCreator.joinedPlayers.Count + " joined" : "")
				+ ", persistent " + PersistentPlayerInfo.numPlayers + " [" + string.Join(", ", PersistentPlayerInfo.controllers) + "] hats [" + string.Join(", ", PersistentPlayerInfo.hatIndices) + "]");
			foreach (Player p in players) {
				Vector3 pos = p.transform.position;
				o.WriteLine("  " + p.name + " id " + p.rewiredPlayerID + " at (" + pos.x.ToString("0.0") + ", " + pos.y.ToString("0.0") + ")"
					+ " colour " + Hex(p.headColor) + " hat " + p.hat.GetHatIndex() + " room " + p.currentRoomIndex
					+ (p.alive ? "" : " dead") + (p.hasGift ? " has gift" : "") + (p.Boosting ? " boosting" : "") + (p.isInked ? " inked" : "") + (p.canControl ? "" : " no control")
					+ " v " + p.rbody.velocity);
			}
			// The gift's position, scale and, while free, velocity are shown only when it is both
			// alive and initialized. Otherwise the line ends in "not in play".
			if (GameManager.gift != null) o.WriteLine("gift owner: " + (GameManager.gift.owner != null ? "id " + GameManager.gift.owner.rewiredPlayerID : "none")
				+ (GameManager.gift.alive && GameManager.gift.initialized ? ", at " + GameManager.gift.transform.position + " scale " + GameManager.gift.transform.localScale.y.ToString("0.00") + (GameManager.gift.Free ? " free v " + GameManager.gift.rbody.velocity : "") : ", not in play"));
			// The game camera is off (and Camera.main null) while paused.
			Camera cam = UnityEngine.Object.FindObjectOfType<SmoothCamera>()?.GetComponent<Camera>();
			if (GameManager.leader != null) o.WriteLine("leader: id " + GameManager.leader.rewiredPlayerID + ", camera at " + cam.transform.position + " size " + cam.orthographicSize.ToString("0.0"));
			// This line needs both the GameManager instance and its dummy head. Line breaks in the
			// results text become spaces, so the output stays on one line.
			if (GameManager.instance != null && GameManager.dummyHead != null) o.WriteLine("round: " + (GameManager.gameStarted ? "started" : "not started") + (Time.timeScale == 0 ? ", paused" : "") + (GameManager.won ? ", won" : "")
				+ ", dead [" + string.Join(", ", GameManager.deadPlayers.Select(p => p.rewiredPlayerID)) + "], finished " + GameManager.NumFinishedPlayers
				+ ", dummy head " + (GameManager.dummyHead.isEnabled ? "up at " + GameManager.dummyHead.transform.position : "hidden")
				+ (GameManager.partyRoom != null && GameManager.partyRoom.resultsText.gameObject.activeSelf ? ", results \"" + GameManager.partyRoom.resultsText.text.Replace("\n", " ").Trim() + "\"" : "")
				+ (GameManager.canNewLevel ? ", Jump for a new level, Dash to select" : ""));
			if (TransitionManager.instance != null)
				o.WriteLine("audio: master " + AudioListener.volume.ToString("0.00") + ", music " + TransitionManager.GetMusicVolume().ToString("0.00")
					+ " (playing " + TransitionManager.instance.GetComponent<AudioSource>().volume.ToString("0.00") + ")"
					+ ", sfx " + AudioManager.sfxVol.ToString("0.00") + ", language " + Lean.Localization.LeanLocalization.GetFirstCurrentLanguage());
			SelectGuideFlow guide = UnityEngine.Object.FindObjectOfType<SelectGuideFlow>();
			ReadyUpper ready = UnityEngine.Object.FindObjectOfType<ReadyUpper>();
			if (guide != null) o.WriteLine("guide: " + ((TMPro.TextMeshPro)B.Get(guide, "guideText")).text);
			if (ready != null) o.WriteLine("ready zone: " + ready.readyPlayers.Count + " in, \"" + ready.readyText.text + "\"");
			o.WriteLine("level seed: " + GamePrefs.levelSeed);
			// A name is listed only when GetAchievement succeeds and reports it unlocked. The
			// whole line is left out when none are.
			string[] got = new[] { "AXED", "BLIND_LUCK", "DOUBLE_KNOCKOUT", "HANGTIME", "HOG", "PACIFIST", "QUICK_FEET", "SMOOCHUAL", "THIEF" }
				.Where(a => Steamworks.SteamUserStats.GetAchievement(a, out bool on) && on).ToArray();
			if (got.Length > 0) o.WriteLine("achievements: " + string.Join(" ", got));
			RoomSpawner level = UnityEngine.Object.FindObjectOfType<RoomSpawner>();
			// Each room prints as name@column,row, its position divided by the 40 by 20 cell, so a
			// room at (80, -20) prints @2,-1. A "<" marks a negative x scale, and a "*" marks an
			// active object layer.
			if (level != null) o.WriteLine("level: " + string.Join(" ", level.GetComponentsInChildren<Room>().Select(r => r.name.Replace("(Clone)", "") + (r.transform.localScale.x < 0 ? "<" : "")
				+ "@" + (r.transform.position.x / 40) + "," + (r.transform.position.y / 20) + (r.objectLayer != null && r.objectLayer.gameObject.activeSelf ? "*" : ""))) + "  (< mirrored, * awake)");
			if (GameManager.roomList != null && GameManager.roomList.Any(r => r != null))
				o.WriteLine("rooms reached: " + string.Join(" ", GameManager.roomList.Where(r => r != null).Select(r => r.name.Replace("(Clone)", ""))));
		}

		/// <summary>
		/// Each channel is scaled to 0-255 and truncated, not rounded, then written as two
		/// uppercase hex digits; alpha is dropped. For example, r = 0.5 gives 127.5, which
		/// truncates to 127 and is written 7F.
		/// </summary>
		static string Hex (Color c) {
			return ((int)(c.r * 255)).ToString("X2") + ((int)(c.g * 255)).ToString("X2") + ((int)(c.b * 255)).ToString("X2");
		}
	}
}
