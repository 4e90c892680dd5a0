using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, at a chosen scene, and drives it with input-script lines.</summary>
public static class World {
	public static void Start (string scene, int? seed = null) {
		PlayerLoop.Reset();
		PersistentPlayerInfo.Reset();
		ObjectPool.Release();
		Random.InitState(seed ?? 0);
		Boot.FirstLevelSeed = seed;
		Boot.Init();
		PlayerLoop.LoadFirstScene(scene);
	}

	/// <summary>Runs input-script lines (host/InputScript.cs); a line the script cannot carry out fails the test.</summary>
	public static string Run (string script) {
		StringWriter o = new StringWriter();
		InputScript s = InputScript.Parse(script);
		s.Out = o;
		s.Run();
		Assert.DoesNotContain("! line", o.ToString());
		return o.ToString();
	}

	public static GameObject Find (string path) {
		return InputScript.Find(path);
	}

	public static Player P (int id) {
		return Find("player" + id).GetComponent<Player>();
	}

	/// <summary>
	/// Seed 3 (the start room faces left on a first load; n other than 2 reloads the scene, see GameTests.Mirror).
	/// n players (default colours, hats, controllers 0..n-1) join and enter the start room, player 0
	/// catches the gift, and the countdown runs out.
	/// </summary>
	public static void Begin (int n = 2) {
		Start("GAME_MAIN", 3);
		if (n != 2) {
			PersistentPlayerInfo.numPlayers = n;
			PersistentPlayerInfo.colors = Prefabs.PlayerColors.ToList();
			PersistentPlayerInfo.hatIndices = new List<int> { 0, 0, 0, 0 };
			PersistentPlayerInfo.controllers = new List<int> { 0, 1, 2, 3 };
			SceneManager.LoadSceneAsync("GAME_MAIN");
		}
		string s = "wait 5\n";
		for (int i = 0; i < n; i++) s += "tap " + i + " Jump\n";
		s += "wait 30\n";
		for (int i = 0; i < n; i++) s += "enter player" + i + "/SquishHitbox START1\n";
		Run(s + "enter player0/PresentCatcher GIFT\nwait 190");
		Assert.True(GameManager.gameStarted);
	}

	public static bool Achieved (string name) {
		Steamworks.SteamUserStats.GetAchievement(name, out bool got);
		return got;
	}

	public static void ClearAchievements () {
		((HashSet<string>)typeof(Steamworks.SteamUserStats).GetField("achieved", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}
}
