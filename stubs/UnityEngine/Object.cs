// Stands in for UnityEngine.Object: names, instance ids, Unity's null for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID () { return id; }

		public override string ToString () { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode () { return id; }
		public override bool Equals (object o) { return (o is null || o is Object) && Same(this, (Object)o); }

		// A destroyed object compares equal to null, as in Unity.
		static bool Same (Object a, Object b) {
			if (a is null) return b is null || b.destroyed;
			if (b is null) return a.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator == (Object x, Object y) { return Same(x, y); }
		public static bool operator != (Object x, Object y) { return !Same(x, y); }

		public static T Instantiate<T> (T original) where T : Object {
			return (T)Cloner.Clone(original, null, false, default(Vector3), default(Quaternion));
		}
		public static T Instantiate<T> (T original, Transform parent) where T : Object {
			return (T)Cloner.Clone(original, parent, false, default(Vector3), default(Quaternion));
		}
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Cloner.Clone(original, null, true, position, rotation);
		}
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			return (T)Cloner.Clone(original, parent, true, position, rotation);
		}

		public static void Destroy (Object obj) {
			// Destruction waits for the end of the stepped frame, after the end-of-frame
			// coroutines; Unity destroys after the current Update loop but before rendering.
			if (!(obj is null)) PlayerLoop.QueueDestroy(obj, 0f);
		}

		public static void DontDestroyOnLoad (Object target) {
			// The topmost ancestor of a child object is marked as kept here; Unity accepts only
			// root objects, or components on them, and logs a warning for others.
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (go is null) return;
			Transform t = go.tr;
			while (!(t.parentT is null)) t = t.parentT;
			t.go.keep = true;
		}

		public static T FindObjectOfType<T> () where T : Object {
			foreach (GameObject go in PlayerLoop.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T g) return g;
				foreach (Component c in go.comps) if (c is T tc && !c.destroyed) return tc;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T> () where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in PlayerLoop.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go.comps) if (c is T tc && !c.destroyed) found.Add(tc);
			}
			return found.ToArray();
		}
	}

	// Instantiate's copy of a hierarchy, and Unity's serialisation rules for fields.
	internal static class Cloner {
		static readonly object Skip = new object();
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Clone (Object original, Transform parent, bool placed, Vector3 pos, Quaternion rot) {
			GameObject src = original as GameObject ?? (original as Component)?.go;
			// Only GameObjects and Components can be copied here; Unity's Instantiate also copies
			// other objects, such as ScriptableObject assets.
			if (src is null) throw new NotSupportedException("Instantiate of " + original);
			Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneGo(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, Object> p in map)
				if (p.Key is Component c) CopyFields(c, (Component)p.Value, map);
			Transform rt = root.tr, st = src.tr;
			if (!(parent is null)) {
				rt.Attach(parent);
			} else {
				rt.lp = st.position; rt.lr = st.rotation; rt.ls = st.lossyScale;
			}
			if (placed) { rt.position = pos; rt.rotation = rot; }
			if (!root.prefab && PlayerLoop.holding == 0 && root.activeInHierarchy) root.Activate();
			return map[original];
		}

		static GameObject CloneGo (GameObject src, Dictionary<object, Object> map) {
			GameObject g = new GameObject(src.name, src.tr.GetType(), true);
			g.self = src.self; g.tag = src.tag; g.layer = src.layer; g.isStatic = src.isStatic;
			map[src] = g;
			map[src.tr] = g.tr;
			g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
			for (int i = 1; i < src.comps.Count; i++) {
				Component c = (Component)Activator.CreateInstance(src.comps[i].GetType(), true);
				g.AddRaw(c);
				map[src.comps[i]] = c;
			}
			foreach (Transform ch in src.tr.children) CloneGo(ch.go, map).tr.Attach(g.tr);
			return g;
		}

		static bool EngineBase (Type t) {
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform) || t == typeof(Object);
		}

		// Engine (stub) types copy every field; game scripts copy what Unity serialises.
		static void CopyFields (Component src, Component dst, Dictionary<object, Object> map) {
			if (src is Behaviour b) ((Behaviour)dst).on = b.on;
			for (Type t = src.GetType(); !EngineBase(t); t = t.BaseType) {
				bool all = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (all ? f.IsLiteral : !Serialized(f)) continue;
					object v = CopyValue(f.GetValue(src), map, !all);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static bool Serialized (FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return SerialType(f.FieldType);
		}

		static bool SerialType (Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && SerialType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerialType(t.GetGenericArguments()[0]);
			if (t.IsValueType) return !t.IsGenericType;
			return PlainSerializable(t);
		}

		static bool PlainSerializable (Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
		}

		static object CopyValue (object v, Dictionary<object, Object> map, bool ser) {
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a) {
				if (a.Rank != 1) return ser ? Skip : v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					object e = CopyValue(a.GetValue(i), map, ser);
					n.SetValue(e == Skip ? null : e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) {
					object e = CopyValue(x, map, ser);
					l.Add(e == Skip ? null : e);
				}
				return l;
			}
			if (!ser) return v;
			if (!PlainSerializable(t)) return Skip;
			object copy = New(t);
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Serialized(f)) continue;
					object e = CopyValue(f.GetValue(v), map, true);
					if (e != Skip) f.SetValue(copy, e);
				}
			return copy;
		}

		static object New (Type t) {
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// What Unity's loading of a scene or prefab gives: serialised strings, arrays, lists and
		// [Serializable] objects are never null.
		internal static void FillSerialized (MonoBehaviour mb) {
			for (Type t = mb.GetType(); !EngineBase(t); t = t.BaseType) {
				if (t.Assembly == engine) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Serialized(f) || f.GetValue(mb) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(mb, "");
					else if (ft.IsArray) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType || PlainSerializable(ft)) f.SetValue(mb, New(ft));
				}
			}
		}
	}
}
