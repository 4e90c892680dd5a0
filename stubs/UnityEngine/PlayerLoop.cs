// Stands in for Unity's player loop: scenes, prefabs and the order of a frame (driven by the host and tests).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class PlayerLoop {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		internal static int holding, prefabDepth;
		internal static bool inEndOfFrame;

		public static void AddScene (string name, Action build) { scenes.Add((name, build)); }

		public static void LoadFirstScene (string name) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) throw new ArgumentException("No scene " + name);
			Load(i);
		}

		public static GameObject MakePrefab (Func<GameObject> build) {
			GameObject root;
			prefabDepth++;
			try { root = build(); } finally { prefabDepth--; }
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Cloner.FillSerialized(mb);
			return root;
		}

		public static void Step (int frames = 1) {
			for (int f = 0; f < frames; f++) {
				Time.NextFrame();
				RunStarts();
				// Exactly one FixedUpdate runs per stepped frame here while time runs; Unity runs
				// as many fixed steps as the elapsed time holds, which can be none or several.
				if (Time.timeScale != 0f) Each(b => b.fixedUpdate);
				RunStarts();
				Each(b => b.update);
				Coroutine.Run(false);
				RunInvokes();
				Each(b => b.lateUpdate);
				inEndOfFrame = true;
				Coroutine.Run(true);
				inEndOfFrame = false;
				FlushDestroys();
				ActivatePendingScene();
			}
		}

		public static void Reset () {
			// Teardown can make new objects (OnDisable starting a tween), so destroy until none is left.
			while (objects.Exists(go => !go.destroyed && go.tr.parentT is null))
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.tr.parentT is null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
			doomed.Clear(); scenes.Clear(); loads.Clear();
			holding = 0; prefabDepth = 0; inEndOfFrame = false;
			SceneManager.active = default(Scene);
			Time.Reset();
		}

		internal static void LogException (Exception e) {
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Console.Error.WriteLine(e);
		}

		static void Each (Func<MonoBehaviour, Action> pick) {
			int n = behaviours.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour b = behaviours[i];
				if (b.destroyed || !b.started || !b.enabledState) continue;
				Action a = pick(b);
				if (a == null) continue;
				try { a(); } catch (Exception e) { LogException(e); }
			}
		}

		// Start runs once, before the first FixedUpdate/Update of an enabled script on an active object.
		static void RunStarts () {
			for (int pass = 0; pass < 10; pass++) {
				bool any = false;
				int n = behaviours.Count;
				for (int i = 0; i < n; i++) {
					MonoBehaviour b = behaviours[i];
					if (b.started || b.destroyed || !b.enabledState) continue;
					any = true;
					b.RunStart();
				}
				if (!any) return;
			}
		}

		static void RunInvokes () {
			int n = invokes.Count;
			for (int i = 0; i < n; i++) {
				Invocation v = invokes[i];
				if (v.done || v.mb.destroyed || Time.t + 1e-5 < v.at) continue;
				v.at += v.rate;
				Msg.Invoke(v.mb, v.m, null);
			}
			invokes.RemoveAll(v => v.done || v.mb.destroyed);
		}

		internal static void QueueDestroy (Object obj, float t) { doomed.Add((obj, Time.t + t)); }

		static void FlushDestroys () {
			for (int i = 0; i < doomed.Count;) {
				if (doomed[i].at <= Time.t + 1e-5) {
					Object o = doomed[i].obj;
					doomed.RemoveAt(i);
					DestroyNow(o);
				} else i++;
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void DestroyNow (Object o) {
			if (o.destroyed) return;
			if (o is GameObject g) {
				if (!g.prefab && g.activeInHierarchy) g.Deactivate();
				Kill(g);
				g.tr.Attach(null);
			} else if (o is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			} else if (o is Component c) {
				if (c is MonoBehaviour mb) Retire(mb);
				c.go.comps.Remove(c);
				c.destroyed = true;
			} else o.destroyed = true;
		}

		static void Kill (GameObject g) {
			foreach (Component c in g.comps.ToArray()) {
				if (c is MonoBehaviour mb) Retire(mb);
				c.destroyed = true;
			}
			g.destroyed = true;
			foreach (Transform ch in g.tr.children.ToArray()) Kill(ch.go);
		}

		static void Retire (MonoBehaviour mb) {
			mb.Disable();
			Coroutine.StopAll(mb);
			mb.CancelInvoke();
			if (mb.awoken) Msg.Call(mb, "OnDestroy");
		}

		static void ActivatePendingScene () {
			if (loads.Count == 0) return;
			AsyncOperation op = loads[0];
			if (op.progress < 0.9f) { op.progress = 0.9f; return; }
			if (!op.allowSceneActivation) return;
			loads.RemoveAt(0);
			Load(op.scene);
			op.progress = 1f;
			op.isDone = true;
		}

		// Unloads every scene object not kept by DontDestroyOnLoad, then builds the scene with its
		// messages held back: Awake/OnEnable per object in creation order once the builder returns.
		static void Load (int index) {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.tr.parentT is null && !go.keep) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			SceneManager.active = new Scene(scenes[index].name, index);
			int first = objects.Count;
			holding++;
			try { scenes[index].build(); }
			catch (Exception e) { LogException(e); }
			finally { holding--; }
			List<GameObject> built = objects.GetRange(first, objects.Count - first);
			foreach (GameObject go in built)
				foreach (Component c in go.comps) if (c is MonoBehaviour mb) Cloner.FillSerialized(mb);
			foreach (GameObject go in built)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.comps.ToArray()) {
						if (c is MonoBehaviour mb && go.activeInHierarchy) mb.AwakeEnable();
					}
			SceneManager.Loaded();
		}
	}
}
