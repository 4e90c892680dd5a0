/*
 * Sets the player's ledgeBody flag while this trigger overlaps a non-trigger collider on the
 * "Level" layer. Leaving any one level collider clears the flag even if another still overlaps;
 * OnTriggerStay2D sets it again on the next contact step, except while this object's parent is
 * inactive in the hierarchy.
 */
using UnityEngine;


// this is the BODY ledge trigger,
public class LedgeBody : MonoBehaviour {

    Player player;
    int level_layer;

	void Start () {
        player = transform.GetComponentInParent<Player>();
        level_layer = LayerMask.NameToLayer("Level");
	}

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.isTrigger) {
            return;
        }
        if (other.gameObject.layer == level_layer) {
            player.ledgeBody = true;
        }
    }
    private void OnTriggerStay2D(Collider2D other) {
        if (other.isTrigger) {
            return;
        }
        if (!transform.parent.gameObject.activeInHierarchy) {
            return;
        }
        if (other.gameObject.layer == level_layer) {
            player.ledgeBody = true;
        }
    }
    private void OnTriggerExit2D(Collider2D other) {
        if (other.isTrigger) {
            return;
        }
        if (other.gameObject.layer == level_layer) {
            player.ledgeBody = false;
        }
    }
}
