using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts on each player how many flat grass tiles hold them, through flatgrasses_occupied.
/// </summary>
public class Flatgrass : MonoBehaviour {

	List<Player> players = new List<Player>();

	/// <summary>
	/// The tile starts with no one on it; the room's scattered disable brings it back to that.
	/// </summary>
	public void InitStateAtLevelGen () {
		Release();
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (!other.CompareTag("SquishHitbox") || !other.isTrigger) return;
		Player p = other.GetComponentInParent<Player>();
		if (p != null && !players.Contains(p)) {
			p.flatgrasses_occupied++;
			players.Add(p);
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (!other.CompareTag("SquishHitbox") || !other.isTrigger) return;
		Player p = other.GetComponentInParent<Player>();
		if (p != null && players.Remove(p) && p.flatgrasses_occupied > 0) {
			p.flatgrasses_occupied--;
		}
	}

	// A hidden tile sends no exit, so whoever stands on it is let go here.
	void OnDisable () {
		Release();
	}

	void Release () {
		foreach (Player p in players) {
			if (p != null && p.flatgrasses_occupied > 0) {
				p.flatgrasses_occupied--;
			}
		}
		players.Clear();
	}
}
