// Stands in for UnityEngine.Debug: logs to the console; lines are not drawn.
using System;

namespace UnityEngine {
	public class Debug {
		internal static void Log (object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		internal static void LogError (object message) { Console.Error.WriteLine(message); }
		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration) {}
	}
}
