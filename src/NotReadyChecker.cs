/*
 * Tracks which players currently overlap this trigger through their SquishHitbox colliders, adding
 * each on enter and removing it on exit; the Contains checks keep each player listed at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotReadyChecker : MonoBehaviour {

	public List<Player> readyPlayers = new List<Player>();

	void Start () {
	}

	void OnTriggerEnter2D ( Collider2D other ) {
		if ( !other.CompareTag("SquishHitbox") ) return;
		Player incomingPlayer = other.GetComponentInParent<Player>();
		if ( !readyPlayers.Contains( incomingPlayer ) ) {
			readyPlayers.Add( incomingPlayer );
		}
	}

	void OnTriggerExit2D ( Collider2D other ) {
		if ( !other.CompareTag("SquishHitbox") ) return;
		Player incomingPlayer = other.GetComponentInParent<Player>();
		if ( readyPlayers.Contains( incomingPlayer ) ) {
			readyPlayers.Remove( incomingPlayer );
		}
	}
}
