/*
 * Tracks one player's progress toward Steam achievements. Update polls five per-frame checks that
 * read the sibling Player and GameManager's static flags. Other components report events through
 * FiredShot, GotHitByShot, Bop and ResetAirTime, or unlock directly through the public Get
 * methods. Most checks keep a one-way flag, so a run that breaks a condition, or has already
 * unlocked, stops qualifying for the life of this component.
 */
using UnityEngine;
using ControllerExtensions;
using Rewired;

public class PlayerAchievementMgr : MonoBehaviour {
	Player player;
	// these variable are for double_knockout
	const float TIME_THRESH = 0.5f;
	float last_fired_at; // last time *I* fired
	public Player who_did_i_hit; // who I last hit
	bool double_knocked;
	int bop_count = 0;

	// these are for hangtime
	bool tracking_hangtime;
	float hang_time;
	const float HANG_TIME_UNLOCK = 1.5f;


	bool is_pacifist = true;

	bool can_be_thief = true;
	bool can_be_hog = true;
	// Use this for initialization
	void Start () {
		player = GetComponent<Player>();
	}

	// Update is called once per frame
	void Update () {
		GetHog();
		GetThief();
		GetPacifist();
		GetDoubleKnockout();
		GetHangtime();
	}

	public void FiredShot() {
		last_fired_at = Time.time;
	}

	public void GotHitByShot(Player who_fired_at_me) {
		// got to make sure that I *fired first*
		// since otherwise both people would get the achievement
		if (Time.time - last_fired_at < TIME_THRESH && who_did_i_hit != null
			&& who_fired_at_me == who_did_i_hit) {
			SteamHelper.UnlockAchievement("SMOOCHUAL");
		}
	}

	public void GetBlindLuck() {
		if (!GameManager.gameStarted) return;
		SteamHelper.UnlockAchievement("BLIND_LUCK");
	}

	public void GetAxed() {
		if (!GameManager.gameStarted) return;
		SteamHelper.UnlockAchievement("AXED");
	}

	void GetDoubleKnockout() {
		if (!GameManager.gameStarted || double_knocked) return;
		// Landing zeroes the count, so both bops must happen during one airborne stretch.
		if (player.surface == Surface.Ground) bop_count = 0;
		if (bop_count == 2) {
			double_knocked = true;
			SteamHelper.UnlockAchievement("DOUBLE_KNOCKOUT");
		}
	}

	public void Bop() {
		bop_count++;
	}

	public void GetQuickFeet() {
		SteamHelper.UnlockAchievement("QUICK_FEET");
	}

	void GetPacifist() {
		// A single kick ends pacifist eligibility for good.
		if (player.JustKicked) {
			is_pacifist = false;
			return;
		}

		if (GameManager.won && player.hasGift && is_pacifist) {
			is_pacifist = false;
			SteamHelper.UnlockAchievement("PACIFIST");
		}
	}

	void GetThief() {
		if (!can_be_thief) return;

		// Holding the gift in any room before the last one (index TOTAL_ROOMS_SPAWNED − 1)
		// disqualifies, so only a gift taken in the final room counts.
		if (player.currentRoomIndex < GameManager.TOTAL_ROOMS_SPAWNED - 1
			&& player.hasGift) {
			can_be_thief = false;
			return;
		}
		if (GameManager.won && can_be_thief && player.hasGift) {
			can_be_thief = false;
			SteamHelper.UnlockAchievement("THIEF");
		}
	}

	void GetHog() {
		if (!can_be_hog) return;

		// Any frame after the start without the gift disqualifies; before the start the check is
		// skipped.
		if (GameManager.gameStarted && !player.hasGift) {
			can_be_hog = false;
			return;
		}
		if (GameManager.won && can_be_hog) {
			can_be_hog = false;
			SteamHelper.UnlockAchievement("HOG");
		}		
	}

	void GetHangtime() {
		// While dead, out of control, before the start or after a win, the air counter is neither
		// advanced nor reset.
		if (!player.alive || !player.canControl || !GameManager.gameStarted
			|| GameManager.won) return;

		if (player.surface != Surface.Air && tracking_hangtime) {
			tracking_hangtime = false;
			hang_time = 0;
		}

		if (player.surface == Surface.Air) {
			tracking_hangtime = true;
			hang_time += Time.deltaTime;
			// Air time adds up frame by frame; more than 1.5 s in one airborne stretch unlocks.
			if (hang_time > HANG_TIME_UNLOCK) {
				SteamHelper.UnlockAchievement("HANGTIME");
			}
		}
	}

	/// <summary>
	/// Lets other code zero the air counter mid-jump without ending tracking.
	/// </summary>
	public void ResetAirTime() {
		hang_time = 0;
	}

}
