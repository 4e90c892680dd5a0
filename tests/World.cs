using System.IO;
using Host;
using UnityEngine;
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
}
