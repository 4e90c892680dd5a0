// Stands in for UnityEngine.Transform: the hierarchy and its position/rotation/scale (TRS) math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}

		internal void SetParent (Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, parentT)) return;
			for (Transform a = p; !(a is null); a = a.parentT) if (ReferenceEquals(a, this)) return;
			bool was = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Attach(p);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				ls = p is null ? ws : Vector3.Unscale(ws, p.lossyScale);
			}
			bool now = go.activeInHierarchy;
			if (go.prefab || go.destroyed || was == now) return;
			if (now) { if (PlayerLoop.holding == 0) go.Activate(); } else go.Deactivate();
		}

		internal void Attach (Transform p) {
			if (!(parentT is null)) parentT.children.Remove(this);
			parentT = p;
			if (!(p is null)) p.children.Add(this);
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value.Normalized(); } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position {
			get { return parentT is null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT is null ? lr : parentT.rotation * lr; }
			set { lr = (parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value).Normalized(); }
		}

		/// <summary>
		/// Multiplies scales axis by axis and ignores parent rotation; Unity's lossyScale reflects
		/// a rotated parent's non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint (Vector3 position) {
			Vector3 v = lp + lr * Vector3.Scale(ls, position);
			return parentT is null ? v : parentT.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint (Vector3 position) {
			if (!(parentT is null)) position = parentT.InverseTransformPoint(position);
			return Vector3.Unscale(Quaternion.Inverse(lr) * (position - lp), ls);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		// Path segments separated by '/', each a direct child's name; inactive children are found too.
		public Transform Find (string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform ch in t.children) if (ch.go.name == part) { next = ch; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }
	}
}
