// Stands in for UnityEngine.SceneManagement: scenes registered with PlayerLoop.AddScene, loaded asynchronously.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// Only Single exists here; Unity also offers Additive.
	/// </summary>
	public enum LoadSceneMode { Single }

	public struct Scene {
		internal Scene (string name, int index) { this.name = name; buildIndex = index; }
		public string name { get; }
		public int buildIndex { get; }
	}

	public class SceneManager {
		internal static Scene active;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene () { return active; }

		public static AsyncOperation LoadSceneAsync (string sceneName) {
			int i = PlayerLoop.scenes.FindIndex(s => s.name == sceneName);
			if (i < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return null; }
			AsyncOperation op = new AsyncOperation { scene = i };
			PlayerLoop.loads.Add(op);
			return op;
		}

		internal static void Loaded () {
			if (sceneLoaded == null) return;
			foreach (Delegate d in sceneLoaded.GetInvocationList()) {
				try { ((UnityAction<Scene, LoadSceneMode>)d)(active, LoadSceneMode.Single); }
				catch (Exception e) { PlayerLoop.LogException(e); }
			}
		}
	}
}
