// Stand-in for UnityEngine.Input and KeyCode: the keyboard is a device that the host or a test presses.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { M = 109, LeftShift = 304 }

	public class Input {
		static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();

		// A press is seen from the next frame that starts; GetKeyDown only during that frame.
		public static void Press (KeyCode k) {
			if (!downFrame.ContainsKey(k)) downFrame[k] = Time.frameCount + 1;
		}

		public static void Release (KeyCode k) {
			downFrame.Remove(k);
		}

		public static bool GetKey (KeyCode key) {
			return downFrame.TryGetValue(key, out int f) && f <= Time.frameCount;
		}

		public static bool GetKeyDown (KeyCode key) {
			return downFrame.TryGetValue(key, out int f) && f == Time.frameCount;
		}
	}
}
