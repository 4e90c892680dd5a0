// Stands in for UnityEngine's inspector and serialisation attributes.
using System;

namespace UnityEngine {
	public abstract class PropertyAttribute : Attribute {}

	public sealed class SerializeField : Attribute {}

	public sealed class HideInInspector : Attribute {}

	public class HeaderAttribute : PropertyAttribute {
		/// <summary>
		/// Drops the text, while Unity keeps it in a readonly header field.
		/// </summary>
		public HeaderAttribute (string header) {}
	}

	public sealed class RangeAttribute : PropertyAttribute {
		public RangeAttribute (float min, float max) {}
	}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) {}
	}

	public sealed class SelectionBaseAttribute : Attribute {}
}
