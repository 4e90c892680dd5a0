/*
 * Forwards player collisions to the parent KickButton: a slam, in air or grounded, kicks it; any
 * other touch squishes it.
 */
using UnityEngine;

public class KickButtonCollider : MonoBehaviour {

	KickButton kb;

	void Start () {
		kb = GetComponentInParent<KickButton>();
	}

	void OnCollisionEnter2D ( Collision2D other ) {
		if ( !other.collider.CompareTag("Player") ) return;
		Player p = other.collider.GetComponent<Player>();
		if ( p.slammingInAir || p.slamming ) {
			kb.KickAction( p );
		}
		else {
			// squish
			kb.SquishInner();
		}
	}

}
