/*
 * Sets a Steam achievement, then calls StoreStats so the change is sent to Steam.
 */
using Steamworks;

public static class SteamHelper {

	public static void UnlockAchievement (string apiName) {
		SteamUserStats.SetAchievement(apiName);
		SteamUserStats.StoreStats();
	}
}
