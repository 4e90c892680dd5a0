// Stands in for Rewired.Platforms (platform enums) and Rewired.Platforms.Custom (only named by a using directive).
namespace Rewired.Platforms {
	public enum EditorPlatform { None }

	public enum Platform { Unknown, Windows }

	public enum WebplayerPlatform { None }
}

namespace Rewired.Platforms.Custom {
	// Empty: the namespace only has to exist for `using Rewired.Platforms.Custom;`.
	internal static class CustomPlatformMarker { }
}
