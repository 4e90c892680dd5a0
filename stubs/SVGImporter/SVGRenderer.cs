// Stands in for SVGImporter.SVGRenderer: keeps asset, colour, order and materials; draws through its MeshRenderer/MeshFilter with a placeholder quad.
using System.Collections.Generic;
using UnityEngine;

namespace SVGImporter {
	public class SVGRenderer : MonoBehaviour {
		public static List<Mesh> MESH_CACHE = new List<Mesh>();
		public static List<Mesh> MESH_DUMP = new List<Mesh>();
		public static bool USE_CACHE = true;

		[SerializeField] SVGAsset _vectorGraphics;
		[SerializeField] Color _color = Color.white;
		[SerializeField] int _sortingOrder;
		[SerializeField] Material _opaqueMaterial;
		[SerializeField] Material _transparentMaterial;

		public SVGAsset vectorGraphics {
			get { return _vectorGraphics; }
			set {
				_vectorGraphics = value;
				if (isActiveAndEnabled) BuildMesh();
			}
		}

		public Color color {
			get { return _color; }
			set { _color = value; }
		}

		public int sortingOrder {
			get { return _sortingOrder; }
			set { _sortingOrder = value; }
		}

		public Material opaqueMaterial {
			get { return _opaqueMaterial; }
			set { _opaqueMaterial = value; }
		}

		public Material transparentMaterial {
			get { return _transparentMaterial; }
			set { _transparentMaterial = value; }
		}

		public MeshFilter meshFilter {
			get {
				MeshFilter f = GetComponent<MeshFilter>();
				return f != null ? f : gameObject.AddComponent<MeshFilter>();
			}
		}

		public MeshRenderer meshRenderer {
			get {
				MeshRenderer r = GetComponent<MeshRenderer>();
				return r != null ? r : gameObject.AddComponent<MeshRenderer>();
			}
		}

		void OnEnable () {
			BuildMesh();
		}

		void BuildMesh () {
			// A mesh that is already set is kept, so a new asset leaves the placeholder quad in
			// place, while SVG Importer builds the mesh from the asset's art.
			if (_vectorGraphics == null || meshFilter.sharedMesh != null) return;
			Mesh m = new Mesh();
			m.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
			m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			meshFilter.mesh = m;
			if (USE_CACHE) MESH_CACHE.Add(m);
		}
	}
}
