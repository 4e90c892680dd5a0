// Stand-in for UnityEngine.Events (UnityAction) and UnityEngine.ScriptableObject.
namespace UnityEngine.Events {
	public delegate void UnityAction<T0, T1> (T0 arg0, T1 arg1);
}

namespace UnityEngine {
	public class ScriptableObject : Object {
	}
}
