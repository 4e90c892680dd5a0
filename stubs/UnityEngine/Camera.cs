// Stand-in for UnityEngine.Camera (state only, nothing is drawn; viewport maths for an orthographic view).
namespace UnityEngine {
	public enum CameraClearFlags { SolidColor = 2, Depth = 3 }

	public enum RenderingPath { VertexLit = 0 }

	public sealed class Camera : Behaviour {
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public RenderingPath renderingPath { get; set; }

		public float aspect {
			get { return Screen.currentResolution.width / (float)Screen.currentResolution.height; }
		}

		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// Projects as an orthographic camera whatever `orthographic` holds (the game's cameras are 2D).
		public Vector3 WorldToViewportPoint (Vector3 position) {
			Transform t = transform;
			Vector3 p = t.position;
			Vector3 d = new Vector3(position.x - p.x, position.y - p.y, position.z - p.z);
			float x = Dot(d, t.right), y = Dot(d, t.up), z = Dot(d, t.forward);
			return new Vector3(0.5f + x / (2f * orthographicSize * aspect), 0.5f + y / (2f * orthographicSize), z);
		}

		static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}
	}
}
