/*
 * A hidden character plays its animation the first time a squish hitbox touches it, and sets the
 * global FOUND_SECRET flag. Once the secret has been found, any touch deactivates it.
 */
using UnityEngine;

public class SecretFriend : MonoBehaviour {
    public SVGAnimationController amanam0;
	bool entered;

	public GameObject inner;

	void Start () {
		amanam0.SetVisible(false);
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (GameManager.FOUND_SECRET) {
			gameObject.SetActive(false);
		} else if (!entered && other.CompareTag("SquishHitbox")) {
			GameManager.FOUND_SECRET = true;
			GetComponent<Collider2D>().enabled = false;
			entered = true;
			// The disabled collider and the entered flag stop it from firing twice.
			enabled = false;
			amanam0.BeginAnimation();
		}
	}
}
