// Stand-in for Unity's 2D physics (Physics2D, LayerMask, colliders, Rigidbody2D, joints): nothing is simulated,
// bodies keep their state and queries are plain geometry over the enabled colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public struct LayerMask {
		int mask;

		static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int nextLayer = 8;

		public static implicit operator int (LayerMask mask) { return mask.mask; }
		public static implicit operator LayerMask (int intVal) { return new LayerMask { mask = intVal }; }

		public static int NameToLayer (string layerName) {
			if (string.IsNullOrEmpty(layerName)) return -1;
			if (layers.TryGetValue(layerName, out int layer)) return layer;
			// An unknown name is given the next free layer from 8 here; Unity returns -1 for any
			// name not defined in the project.
			if (nextLayer > 31) return -1;
			layers[layerName] = nextLayer;
			return nextLayer++;
		}

		public static int GetMask (params string[] layerNames) {
			int m = 0;
			foreach (string n in layerNames) {
				int l = NameToLayer(n);
				if (l >= 0) m |= 1 << l;
			}
			return m;
		}
	}

	public struct RaycastHit2D {
		internal Vector2 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider2D m_Collider;

		public Vector2 point { get { return m_Point; } }
		public Vector2 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
		public Collider2D collider { get { return m_Collider; } }

		public static implicit operator bool (RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public class Collision2D {
		public Collider2D collider { get; }

		public Collision2D (Collider2D collider) {
			this.collider = collider;
		}
	}

	// A collider's world shape: an oriented box (centre c, unit axes u/v, half sizes hx/hy) or a circle (radius r).
	internal struct Shape2D {
		public bool circle;
		public Vector2 c, u, v;
		public float hx, hy, r;

		public static Shape2D Box (Vector2 c, Vector2 u, Vector2 v, float hx, float hy) {
			return new Shape2D { c = c, u = u, v = v, hx = hx, hy = hy };
		}

		public static Shape2D Circle (Vector2 c, float r) {
			return new Shape2D { circle = true, c = c, u = new Vector2(1f, 0f), v = new Vector2(0f, 1f), hx = r, hy = r, r = r };
		}

		public float ExtentX { get { return circle ? r : System.Math.Abs(u.x) * hx + System.Math.Abs(v.x) * hy; } }
		public float ExtentY { get { return circle ? r : System.Math.Abs(u.y) * hx + System.Math.Abs(v.y) * hy; } }

		public void Project (Vector2 axis, out float min, out float max) {
			float m = Physics2D.Dot(c, axis);
			float e = circle ? r : hx * System.Math.Abs(Physics2D.Dot(u, axis)) + hy * System.Math.Abs(Physics2D.Dot(v, axis));
			min = m - e;
			max = m + e;
		}

		public Vector2 ClosestPoint (Vector2 p) {
			Vector2 d = p - c;
			if (circle) {
				float len = (float)System.Math.Sqrt(Physics2D.Dot(d, d));
				return len <= r ? p : c + d * (r / len);
			}
			float lx = System.Math.Clamp(Physics2D.Dot(d, u), -hx, hx);
			float ly = System.Math.Clamp(Physics2D.Dot(d, v), -hy, hy);
			return c + u * lx + v * ly;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger { get; set; }

		public Bounds bounds {
			get {
				if (!GetShape(out Shape2D s)) return new Bounds(transform.position, new Vector3(0f, 0f, 0f));
				return new Bounds(new Vector3(s.c.x, s.c.y, transform.position.z), new Vector3(2f * s.ExtentX, 2f * s.ExtentY, 0f));
			}
		}

		internal virtual bool GetShape (out Shape2D shape) {
			shape = default(Shape2D);
			return false;
		}

		internal Shape2D BoxShape (Vector2 center, Vector2 size) {
			Transform t = transform;
			Vector2 c = t.TransformPoint(center);
			Vector2 ax = (Vector2)t.TransformPoint(center + new Vector2(size.x * 0.5f, 0f)) - c;
			Vector2 ay = (Vector2)t.TransformPoint(center + new Vector2(0f, size.y * 0.5f)) - c;
			float hx = Physics2D.Length(ax), hy = Physics2D.Length(ay);
			Vector2 u = hx > 1e-7f ? ax / hx : new Vector2(1f, 0f);
			Vector2 v = hy > 1e-7f ? ay / hy : new Vector2(-u.y, u.x);
			return Shape2D.Box(c, u, v, hx, hy);
		}
	}

	public sealed class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		internal override bool GetShape (out Shape2D shape) {
			shape = BoxShape(Vector2.zero, size);
			return true;
		}
	}

	public sealed class CircleCollider2D : Collider2D {
		public float radius { get; set; } = 0.5f;

		internal override bool GetShape (out Shape2D shape) {
			Vector3 s = transform.lossyScale;
			float scale = System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
			shape = Shape2D.Circle(transform.TransformPoint(Vector3.zero), radius * scale);
			return true;
		}
	}

	public sealed class PolygonCollider2D : Collider2D {
		Vector2[] path = new Vector2[0];

		public Vector2[] points {
			get { return (Vector2[])path.Clone(); }
			set { path = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public void SetPath (int index, Vector2[] points) {
			// Indexes other than 0 are ignored here; Unity keeps several paths and sets the one at
			// the given index.
			if (index == 0) this.points = points;
		}

		// Queries use the world bounds of the points.
		internal override bool GetShape (out Shape2D shape) {
			shape = default(Shape2D);
			if (path.Length == 0) return false;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (Vector2 p in path) {
				Vector3 w = transform.TransformPoint(p);
				minX = System.Math.Min(minX, w.x); maxX = System.Math.Max(maxX, w.x);
				minY = System.Math.Min(minY, w.y); maxY = System.Math.Max(maxY, w.y);
			}
			shape = Shape2D.Box(new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f), new Vector2(1f, 0f), new Vector2(0f, 1f), (maxX - minX) * 0.5f, (maxY - minY) * 0.5f);
			return true;
		}
	}

	public sealed class PhysicsMaterial2D : Object {
	}

	public sealed class Rigidbody2D : Component {
		internal float mass = 1f;

		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool simulated { get; set; } = true;

		public void AddForce (Vector2 force, ForceMode2D mode) {
			// Velocity changes at once here, with Force mode scaled by fixedDeltaTime; Unity
			// applies added forces during the next physics step.
			velocity += force * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass);
		}

		public void AddTorque (float torque) {
			// This divides by mass; Unity divides torque by the body's rotational inertia.
			angularVelocity += torque * Time.fixedDeltaTime / mass;
		}

		public void MovePosition (Vector2 position) {
			// The transform moves at once here; Unity moves the body during the next physics step.
			transform.position = new Vector3(position.x, position.y, transform.position.z);
		}

		public void MoveRotation (float angle) {
			transform.rotation = Quaternion.Euler(0f, 0f, angle);
		}
	}

	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody { get; set; }
	}

	public class AnchoredJoint2D : Joint2D {
	}

	public sealed class SpringJoint2D : AnchoredJoint2D {
		public float frequency { get; set; }
	}

	public class Physics2D {
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly List<RaycastHit2D> hits = new List<RaycastHit2D>();
		static readonly List<Collider2D> found = new List<Collider2D>();

		internal static float Dot (Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		internal static float Length (Vector2 a) { return (float)System.Math.Sqrt(a.x * a.x + a.y * a.y); }

		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance, int layerMask) {
			Cast(Shape2D.Box(origin, new Vector2(1f, 0f), new Vector2(0f, 1f), 0f, 0f), direction, distance, layerMask, true);
			return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
		}

		public static int RaycastNonAlloc (Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask) {
			Cast(Shape2D.Box(origin, new Vector2(1f, 0f), new Vector2(0f, 1f), 0f, 0f), direction, distance, layerMask, true);
			return Fill(results);
		}

		public static int BoxCastNonAlloc (Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask) {
			Cast(QueryBox(origin, size, angle), direction, distance, layerMask, false);
			return Fill(results);
		}

		public static Collider2D[] OverlapBoxAll (Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) {
			Overlap(QueryBox(point, size, angle), layerMask);
			return found.ToArray();
		}

		public static int OverlapCircleNonAlloc (Vector2 point, float radius, Collider2D[] results, int layerMask) {
			Overlap(Shape2D.Circle(point, radius), layerMask);
			int n = System.Math.Min(found.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = found[i];
			return n;
		}

		static Shape2D QueryBox (Vector2 center, Vector2 size, float angle) {
			double a = angle * System.Math.PI / 180.0;
			Vector2 u = new Vector2((float)System.Math.Cos(a), (float)System.Math.Sin(a));
			return Shape2D.Box(center, u, new Vector2(-u.y, u.x), System.Math.Abs(size.x) * 0.5f, System.Math.Abs(size.y) * 0.5f);
		}

		static int Fill (RaycastHit2D[] results) {
			int n = System.Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}

		static IEnumerable<KeyValuePair<Collider2D, Shape2D>> Candidates (int layerMask) {
			foreach (Collider2D col in Object.FindObjectsOfType<Collider2D>()) {
				if (!col.enabled || !col.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
				Rigidbody2D body = col.GetComponentInParent<Rigidbody2D>();
				if (body != null && !body.simulated) continue;
				if (col.GetShape(out Shape2D s)) yield return new KeyValuePair<Collider2D, Shape2D>(col, s);
			}
		}

		static void Overlap (Shape2D query, int layerMask) {
			found.Clear();
			foreach (var kv in Candidates(layerMask))
				if (Overlaps(query, kv.Value)) found.Add(kv.Key);
		}

		static bool Overlaps (Shape2D a, Shape2D b) {
			if (a.circle || b.circle) {
				Shape2D circle = a.circle ? a : b, other = a.circle ? b : a;
				Vector2 d = other.ClosestPoint(circle.c) - circle.c;
				float reach = circle.r + (other.circle ? other.r : 0f);
				if (other.circle) d = other.c - circle.c;
				return Dot(d, d) <= reach * reach;
			}
			foreach (Vector2 axis in new[] { a.u, a.v, b.u, b.v }) {
				a.Project(axis, out float aMin, out float aMax);
				b.Project(axis, out float bMin, out float bMax);
				if (aMax < bMin || bMax < aMin) return false;
			}
			return true;
		}

		// Sweeps `caster` along direction and collects hits nearest first. A swept box meets a circle as the
		// circle's square aligned with the box (corners not rounded).
		static void Cast (Shape2D caster, Vector2 direction, float distance, int layerMask, bool ray) {
			hits.Clear();
			float len = Length(direction);
			if (len < 1e-12f) return;
			Vector2 d = direction / len;
			foreach (var kv in Candidates(layerMask)) {
				Shape2D target = kv.Value;
				float t;
				Vector2 n;
				bool hit;
				if (target.circle && ray) hit = RayCircle(caster.c, d, target, out t, out n);
				else {
					Shape2D b = target;
					if (target.circle) b = Shape2D.Box(target.c, caster.u, caster.v, target.r, target.r);
					hit = Sweep(caster, d, b, out t, out n);
				}
				if (!hit || t > distance) continue;
				Vector2 centre = caster.c + d * t;
				Vector2 point = ray ? centre : (t == 0f ? centre : target.ClosestPoint(centre));
				hits.Add(new RaycastHit2D { m_Point = point, m_Normal = n, m_Distance = t, m_Collider = kv.Key });
			}
			hits.Sort((x, y) => x.m_Distance.CompareTo(y.m_Distance));
		}

		static bool RayCircle (Vector2 o, Vector2 d, Shape2D s, out float t, out Vector2 n) {
			Vector2 rel = o - s.c;
			float c = Dot(rel, rel) - s.r * s.r;
			t = 0f;
			n = -d;
			if (c <= 0f) return true;
			float b = Dot(rel, d);
			float disc = b * b - c;
			if (disc < 0f || b > 0f) return false;
			t = -b - (float)System.Math.Sqrt(disc);
			n = (rel + d * t) / s.r;
			return true;
		}

		// Separating-axis sweep of box a moving along unit d against box b; starts inside give t 0 and normal -d.
		static bool Sweep (Shape2D a, Vector2 d, Shape2D b, out float t, out Vector2 n) {
			float first = float.NegativeInfinity, last = float.PositiveInfinity;
			t = 0f;
			n = -d;
			Vector2 firstNormal = n;
			foreach (Vector2 axis in new[] { a.u, a.v, b.u, b.v }) {
				a.Project(axis, out float aMin, out float aMax);
				b.Project(axis, out float bMin, out float bMax);
				float q = Dot(d, axis);
				if (System.Math.Abs(q) < 1e-9f) {
					if (aMax < bMin || aMin > bMax) return false;
					continue;
				}
				float t0 = (bMin - aMax) / q, t1 = (bMax - aMin) / q;
				if (q < 0f) { float tmp = t0; t0 = t1; t1 = tmp; }
				if (t0 > first) {
					first = t0;
					firstNormal = q > 0f ? -axis : axis;
				}
				if (t1 < last) last = t1;
			}
			if (first > last || last < 0f) return false;
			if (first > 0f) {
				t = first;
				n = firstNormal;
			}
			return true;
		}
	}
}
