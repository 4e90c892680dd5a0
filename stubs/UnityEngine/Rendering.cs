// Stand-in for Unity's rendering types (renderers, materials, meshes, gradients): they keep what is set, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public enum LineAlignment { TransformZ = 1 }

	public sealed class Shader : Object {
		/// <summary>
		/// Empty here; in Unity it compiles every loaded shader ahead of first use.
		/// </summary>
		public static void WarmupAllShaders () {
		}
	}

	public class Material : Object {
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public void SetColor (string name, Color value) { colors[name] = value; }
		public void SetVector (string name, Vector4 value) { vectors[name] = value; }
	}

	public sealed class MaterialPropertyBlock {
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		internal readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public void SetFloat (string name, float value) { floats[name] = value; }
		public void SetVector (string name, Vector4 value) { vectors[name] = value; }
	}

	public class Renderer : Component {
		internal MaterialPropertyBlock propertyBlock;

		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public int sortingOrder { get; set; }

		// World bounds of the mesh of this object's MeshFilter, or of a unit square (blank sprite art).
		public Bounds bounds {
			get {
				MeshFilter f = GetComponent<MeshFilter>();
				Vector3[] verts = f != null && f.sharedMesh != null ? f.sharedMesh.vertices : new[] {
					new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f)
				};
				if (verts.Length == 0) return new Bounds(transform.position, new Vector3(0f, 0f, 0f));
				Vector3 min = transform.TransformPoint(verts[0]), max = min;
				foreach (Vector3 v in verts) {
					Vector3 w = transform.TransformPoint(v);
					min = new Vector3(System.Math.Min(min.x, w.x), System.Math.Min(min.y, w.y), System.Math.Min(min.z, w.z));
					max = new Vector3(System.Math.Max(max.x, w.x), System.Math.Max(max.y, w.y), System.Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) / 2f, max - min);
			}
		}

		public void SetPropertyBlock (MaterialPropertyBlock properties) {
			propertyBlock = new MaterialPropertyBlock();
			foreach (var kv in properties.floats) propertyBlock.floats[kv.Key] = kv.Value;
			foreach (var kv in properties.vectors) propertyBlock.vectors[kv.Key] = kv.Value;
		}
	}

	public class MeshRenderer : Renderer {
	}

	public sealed class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
	}

	public sealed class LineRenderer : Renderer {
		internal Vector3[] positions = new Vector3[0];

		public LineAlignment alignment { get; set; }
		public Gradient colorGradient { get; set; }
		public float endWidth { get; set; } = 1f;

		public int positionCount {
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, value); }
		}

		public void SetPositions (Vector3[] positions) {
			System.Array.Copy(positions, this.positions, System.Math.Min(positions.Length, this.positions.Length));
		}
	}

	public sealed class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];
		internal MeshFilter owner;

		public Vector3[] vertices {
			get { return (Vector3[])verts.Clone(); }
			set { verts = (Vector3[])value.Clone(); }
		}

		public Color[] colors {
			set { cols = (Color[])value.Clone(); }
		}

		public int[] triangles {
			set { tris = (int[])value.Clone(); }
		}

		public void Clear () {
			verts = new Vector3[0];
			cols = new Color[0];
			tris = new int[0];
		}

		public void GetColors (List<Color> colors) {
			colors.Clear();
			colors.AddRange(cols);
		}

		public void SetColors (List<Color> inColors) {
			cols = inColors.ToArray();
		}

		internal Mesh Copy () {
			return new Mesh { verts = verts, cols = cols, tris = tris, name = name + " Instance" };
		}
	}

	public sealed class MeshFilter : Component {
		Mesh shared;

		public Mesh sharedMesh { get { return shared; } }

		// Like Unity, reading `mesh` gives this filter its own copy of a mesh it does not own yet.
		public Mesh mesh {
			get {
				if (shared != null && shared.owner != this) {
					shared = shared.Copy();
					shared.owner = this;
				}
				return shared;
			}
			set {
				shared = value;
				if (value != null) value.owner = this;
			}
		}
	}

	[System.Serializable]
	public class Gradient {
		[SerializeField] GradientColorKey[] keys = {
			new GradientColorKey { color = Color.white }, new GradientColorKey { color = Color.white }
		};

		public GradientColorKey[] colorKeys {
			get { return (GradientColorKey[])keys.Clone(); }
			set { keys = (GradientColorKey[])value.Clone(); }
		}
	}

	public struct GradientColorKey {
		public Color color;
	}

	public sealed class StaticBatchingUtility {
		/// <summary>
		/// Both overloads do nothing here; Unity merges the meshes under the root into static
		/// batches.
		/// </summary>
		public static void Combine (GameObject staticBatchRoot) {
		}

		public static void Combine (GameObject[] gos, GameObject staticBatchRoot) {
		}
	}
}
