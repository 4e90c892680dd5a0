/*
 * Tracks how many slippy zones each player's squish hitbox is inside, adding on entry and removing
 * on exit.
 */
using UnityEngine;

public class Slippy : MonoBehaviour {
	void OnTriggerEnter2D (Collider2D other) {
		if (other.CompareTag("SquishHitbox") && other.isTrigger) {
			Player player = other.GetComponentInParent<Player>();
			if (player != null) {
				// A count is used rather than a flag, so leaving one of two overlapping zones
				// keeps the player slippy.
				player.slippyInSoles += 1;
			}
		}
	}
	void OnTriggerExit2D (Collider2D other) {
		if (other.CompareTag("SquishHitbox") && other.isTrigger) {
			Player player = other.GetComponentInParent<Player>();
			// The guard keeps the count from going below zero.
			if (player != null && player.slippyInSoles > 0) {
				player.slippyInSoles -= 1;
			}
		}
	}
}
