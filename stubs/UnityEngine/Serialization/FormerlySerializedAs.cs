// Stands in for UnityEngine.Serialization (only its namespace is imported by the scripts).
using System;

namespace UnityEngine.Serialization {
	internal class FormerlySerializedAsAttribute : Attribute {
	}
}
