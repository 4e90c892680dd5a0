// Stands in for UnityEngine.Serialization (only its namespace is imported by the scripts).
using System;

namespace UnityEngine.Serialization {
	public class FormerlySerializedAsAttribute : Attribute {
		public FormerlySerializedAsAttribute (string oldName) {}
	}
}
