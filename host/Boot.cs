using System;
using UnityEngine;

namespace Host {
	/// <summary>Registers the four scenes (each first makes sure the Rewired input manager exists) and builds the prefabs.</summary>
	public static class Boot {
		/// <summary>When set, the first GAME_MAIN load uses this level seed (later levels draw their own).</summary>
		public static int? FirstLevelSeed;

		public static void Init () {
			Prefabs.Build();
			Add("SPLASH", Splash.Build);
			Add("START_SCREEN", StartScreen.Build);
			Add("SELECT_SCREEN", SelectScreen.Build);
			Add("GAME_MAIN", () => {
				GameMain.Build(FirstLevelSeed);
				FirstLevelSeed = null;
			});
		}

		static void Add (string name, Action build) {
			PlayerLoop.AddScene(name, () => {
				Prefabs.EnsureInputManager();
				build();
			});
		}
	}
}
