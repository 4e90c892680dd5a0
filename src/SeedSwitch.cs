using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inks a player whose squish hitbox touches it; an inked player cannot catch the gift.
/// </summary>
public class SeedSwitch : MonoBehaviour {

	const float inkTime = 3f;

	static Dictionary<Player, float> inkedUntil = new Dictionary<Player, float>();

	void OnTriggerEnter2D (Collider2D other) {
		if (!other.CompareTag("SquishHitbox") || !other.isTrigger) return;
		Player player = other.GetComponentInParent<Player>();
		if (player == null) return;

		// Touching again only extends the time.
		bool inked = inkedUntil.ContainsKey(player);
		inkedUntil[player] = Time.time + inkTime;
		if (!inked) {
			// Runs on the GameManager, so the ink still wears off when this room is hidden or
			// the player dies.
			GameManager.instance.StartCoroutine(Ink(player));
		}
	}

	static IEnumerator Ink (Player player) {
		player.isInked = true;
		player.head.EnableInkSplat();
		while (Time.time < inkedUntil[player]) {
			yield return null;
		}
		inkedUntil.Remove(player);
		player.isInked = false;
		player.head.DisableInkSplat();
	}
}
