// Stands in for UnityEngine.Component: a part of a GameObject, with the GameObject's lookups.
namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } }

		public bool CompareTag (string tag) { return go.CompareTag(tag); }
		public T GetComponent<T> () { return go.GetComponent<T>(); }
		public T[] GetComponents<T> () { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T> () { return go.GetComponentInParent<T>(); }
	}
}
