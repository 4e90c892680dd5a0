// Stands in for UnityEngine.MonoBehaviour: script messages by reflection, coroutines, Invoke, print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, enabledState, started;
		internal Action update, fixedUpdate, lateUpdate;

		public MonoBehaviour () {}

		public static void print (object message) { Debug.Log(message); }

		internal void AwakeEnable () {
			if (destroyed) return;
			if (!awoken) { awoken = true; Msg.Call(this, "Awake"); }
			if (on && !enabledState && !destroyed && go.activeInHierarchy) { enabledState = true; Msg.Call(this, "OnEnable"); }
		}

		internal void Disable () {
			if (!enabledState) return;
			enabledState = false;
			Msg.Call(this, "OnDisable");
		}

		internal override void EnabledChanged () {
			if (!on) Disable();
			else if (awoken && !enabledState && !go.prefab && PlayerLoop.holding == 0 && go.activeInHierarchy) { enabledState = true; Msg.Call(this, "OnEnable"); }
		}

		internal void RunStart () {
			started = true;
			update = Msg.Bind(this, "Update");
			fixedUpdate = Msg.Bind(this, "FixedUpdate");
			lateUpdate = Msg.Bind(this, "LateUpdate");
			if (Msg.Call(this, "Start") is IEnumerator e) StartCoroutine(e);
		}

		public Coroutine StartCoroutine (IEnumerator routine) { return Coroutine.Start(this, routine); }

		public Coroutine StartCoroutine (string methodName) {
			MethodInfo m = Msg.Find(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Coroutine.Start(this, Msg.Invoke(this, m, null) as IEnumerator);
		}

		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines () { Coroutine.StopAll(this); }

		public void InvokeRepeating (string methodName, float time, float rate) {
			MethodInfo m = Msg.Find(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			// The rate is not checked in this stub, unlike Unity, which throws for a repeat rate
			// that is above 0 but not larger than 0.00001.
			PlayerLoop.invokes.Add(new Invocation { mb = this, m = m, at = Time.t + time, rate = rate });
		}

		public void CancelInvoke () {
			foreach (Invocation i in PlayerLoop.invokes) if (ReferenceEquals(i.mb, this)) i.done = true;
		}
	}

	internal sealed class Invocation {
		internal MonoBehaviour mb;
		internal MethodInfo m;
		internal double at;
		internal float rate;
		internal bool done;
	}

	// Finds and calls script methods by name, private ones and those of base scripts included.
	internal static class Msg {
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find (Type type, string name, int maxParams) {
			if (cache.TryGetValue((type, name, maxParams), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxParams) { found = m; break; }
			cache[(type, name, maxParams)] = found;
			return found;
		}

		internal static object Invoke (MonoBehaviour mb, MethodInfo m, object[] args) {
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { PlayerLoop.LogException(e.InnerException); return null; }
		}

		internal static object Call (MonoBehaviour mb, string name) {
			MethodInfo m = Find(mb.GetType(), name, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		internal static Action Bind (MonoBehaviour mb, string name) {
			MethodInfo m = Find(mb.GetType(), name, 0);
			return m == null || m.ReturnType != typeof(void) ? null : (Action)m.CreateDelegate(typeof(Action), mb);
		}
	}
}
