// Stands in for UnityEngine.RectTransform: a Transform with a UI size.
namespace UnityEngine {
	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; }
	}
}
