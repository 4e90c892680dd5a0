// Stands in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine {
	public class Behaviour : Component {
		internal bool on = true;

		public bool enabled {
			get { return on; }
			set { if (on == value) return; on = value; EnabledChanged(); }
		}

		public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }

		internal virtual void EnabledChanged () {}
	}
}
