// Stand-in for UnityEngine.ParticleSystem: no particles, only its clock, which Simulate advances.
namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		float duration = 5f;
		Color startColor = Color.white;

		public float time { get; set; }

		public MainModule main { get { return new MainModule(this); } }

		/// <summary>
		/// Empty here; Unity's Play starts emission and its clock, and Pause stops both.
		/// </summary>
		public void Play () { }

		public void Pause () { }

		public void Simulate (float t, bool withChildren, bool restart) {
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) {
				if (restart) ps.time = 0f;
				ps.time += t;
			}
		}

		public struct MainModule {
			readonly ParticleSystem ps;

			internal MainModule (ParticleSystem ps) { this.ps = ps; }

			public float duration {
				get { return ps.duration; }
				set { ps.duration = value; }
			}

			public MinMaxGradient startColor {
				set { ps.startColor = value.color; }
			}
		}

		public struct MinMaxGradient {
			internal Color color;

			public static implicit operator MinMaxGradient (Color color) {
				return new MinMaxGradient { color = color };
			}
		}
	}
}
