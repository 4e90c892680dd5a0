/*
 * Does for the player's ledgeHead flag what LedgeBody does for ledgeBody: non-trigger colliders on
 * the "Level" layer set it on entry and on each stay step. Exiting any level collider clears it.
 * Stay is ignored while the parent is inactive in the hierarchy, and the transform is cached for
 * that check.
 */
using UnityEngine;


// this is the HEAD ledge trigger,
public class LedgeHead : MonoBehaviour {

    Player player;
    int level_layer;
    Transform _transform;

	void Start () {
        player = GetComponentInParent<Player>();
        level_layer = LayerMask.NameToLayer("Level");
        _transform = transform;
	}

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.isTrigger) {
            return;
        }
        if (other.gameObject.layer == level_layer) {
            player.ledgeHead = true;
        }
    }
    private void OnTriggerStay2D(Collider2D other) {
        if (other.isTrigger) {
            return;
        }
        if (!_transform.parent.gameObject.activeInHierarchy) {
            return;
        }
        if (other.gameObject.layer == level_layer) {
            player.ledgeHead = true;
        }
    }
    private void OnTriggerExit2D(Collider2D other) {
        if (other.isTrigger) {
            return;
        }
        if (other.gameObject.layer == level_layer) {
            player.ledgeHead = false;
        }
    }
}
