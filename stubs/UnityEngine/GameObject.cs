// Stands in for UnityEngine.GameObject: components, activation (with Awake/OnEnable/OnDisable), tags, layers, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool self = true, prefab, keep;

		public GameObject () : this("New Game Object") {}
		public GameObject (string name) : this(name, typeof(Transform), true) {}
		public GameObject (string name, params Type[] components) : this(name, typeof(Transform), true) {
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject (string name, Type transformType, bool _) {
			this.name = name;
			prefab = PlayerLoop.prefabDepth > 0;
			tr = (Transform)Activator.CreateInstance(transformType, true);
			tr.go = this;
			comps.Add(tr);
			if (!prefab) PlayerLoop.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parentT is null || tr.parentT.go.activeInHierarchy); } }

		/// <summary>
		/// Plain string comparison in this stub; Unity's CompareTag also reports an error for a tag
		/// that is not defined.
		/// </summary>
		public bool CompareTag (string tag) { return this.tag == tag; }

		public void SetActive (bool value) {
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			bool now = activeInHierarchy;
			if (prefab || destroyed || was == now) return;
			if (now) { if (PlayerLoop.holding == 0) Activate(); } else Deactivate();
		}

		internal void Activate () {
			for (int i = 0; i < comps.Count; i++) {
				if (comps[i] is MonoBehaviour mb) mb.AwakeEnable();
				if (destroyed || !activeInHierarchy) return;
			}
			foreach (Transform ch in tr.children.ToArray()) if (ch.go.self && !ch.go.destroyed) ch.go.Activate();
		}

		internal void Deactivate () {
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb) { mb.Disable(); Coroutine.StopAll(mb); }
			foreach (Transform ch in tr.children.ToArray()) if (ch.go.self) ch.go.Deactivate();
		}

		/// <summary>
		/// Any tag string is accepted here and an unknown one simply finds nothing, unlike Unity,
		/// which throws when the tag is not defined.
		/// </summary>
		public static GameObject FindWithTag (string tag) {
			foreach (GameObject go in PlayerLoop.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent (Type componentType) {
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				if (componentType != tr.GetType()) SwapTransform(componentType);
				return tr;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AddRaw(c);
			if (c is MonoBehaviour mb && !prefab && PlayerLoop.holding == 0 && activeInHierarchy) mb.AwakeEnable();
			return c;
		}

		internal void AddRaw (Component c) {
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb && !prefab) PlayerLoop.behaviours.Add(mb);
		}

		// Adding a RectTransform replaces the plain Transform in place, as in Unity.
		void SwapTransform (Type t) {
			Transform old = tr, n = (Transform)Activator.CreateInstance(t, true);
			n.go = this; n.lp = old.lp; n.lr = old.lr; n.ls = old.ls;
			n.parentT = old.parentT;
			if (!(n.parentT is null)) n.parentT.children[n.parentT.children.IndexOf(old)] = n;
			n.children.AddRange(old.children);
			foreach (Transform ch in n.children) ch.parentT = n;
			comps[0] = n; tr = n;
			old.destroyed = true;
		}

		public T GetComponent<T> () {
			foreach (Component c in comps) if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T> () {
			List<T> l = new List<T>();
			foreach (Component c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		public T GetComponentInChildren<T> (bool includeInactive = false) {
			if (!includeInactive && !activeInHierarchy) return default(T);
			foreach (Component c in comps) if (c is T t) return t;
			foreach (Transform ch in tr.children) {
				T r = ch.go.GetComponentInChildren<T>(includeInactive);
				if (r != null) return r;
			}
			return default(T);
		}

		internal T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			List<T> l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}

		void Collect<T> (List<T> l, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in comps) if (c is T t) l.Add(t);
			foreach (Transform ch in tr.children) ch.go.Collect(l, includeInactive);
		}

		public T GetComponentInParent<T> () {
			for (Transform t = tr; !(t is null); t = t.parentT) {
				if (!t.go.activeInHierarchy) continue;
				foreach (Component c in t.go.comps) if (c is T r) return r;
			}
			return default(T);
		}

		// Calls the named method (any visibility) on every script here; inactive objects get nothing.
		public void SendMessage (string methodName, object value = null) {
			if (destroyed || !activeInHierarchy) return;
			foreach (Component c in comps.ToArray()) {
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				// A method that no script defines is passed over silently in this stub, unlike
				// Unity, whose default RequireReceiver option logs an error when nothing receives
				// the message.
				System.Reflection.MethodInfo m = Msg.Find(mb.GetType(), methodName, 1);
				if (m != null) Msg.Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
		}
	}
}
