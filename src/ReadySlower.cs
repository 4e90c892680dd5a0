/*
 * Keeps each player's flatgrasses_occupied equal to how many of these triggers its trigger
 * SquishHitbox overlaps. The players list ensures the count rises only once per player on enter.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReadySlower : MonoBehaviour {

	bool flattened;

	const float dampingX = 0.4f;

	Collider2D _collider;

	void Awake () {
		_collider = GetComponent<Collider2D>();
	}

	List<Player> players = new List<Player>();

	void OnTriggerEnter2D ( Collider2D other ) {
		if ( !other.CompareTag("SquishHitbox") || !other.isTrigger ) return;
		Player p = other.GetComponentInParent<Player>();
		if ( p != null && !players.Contains(p) ) {
			p.flatgrasses_occupied++;
			players.Add(p);
		}
	}

	void OnTriggerExit2D ( Collider2D other ) {
		if ( !other.CompareTag("SquishHitbox") || !other.isTrigger ) return;
		Player p = other.GetComponentInParent<Player>();
		for ( int i = 0; i < players.Count; i++ ) {
			// Decrements only above zero, so the count never goes negative.
			if ( players[i] == p && players[i].flatgrasses_occupied > 0 ) {
				players[i].flatgrasses_occupied--;
			}
		}
		players.Remove(p);
	}
}
