// Stands in for Steamworks.NET's SteamUserStats: achievements set and read back, kept in memory (storing has nothing further to do).
using System.Collections.Generic;

namespace Steamworks {
	public static class SteamUserStats {
		static readonly HashSet<string> achieved = new HashSet<string>();

		public static bool SetAchievement (string pchName) {
			achieved.Add(pchName);
			return true;
		}

		public static bool StoreStats () {
			return true;
		}

		public static bool GetAchievement (string pchName, out bool pbAchieved) {
			pbAchieved = achieved.Contains(pchName);
			return true;
		}
	}
}
