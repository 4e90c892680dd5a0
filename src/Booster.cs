using UnityEngine;

public class Booster : MonoBehaviour {

	public float minStrength = 20f;
	public float maxStrength = 30f;

	Transform arrow;

	void Awake () {
		// TrapVersionControl turns the Graphic child to the baked booster's direction, so the
		// launch follows it.
		arrow = transform.Find("Graphic");
		if (arrow == null) {
			arrow = transform;
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (!other.CompareTag("SquishHitbox") || !other.isTrigger) return;
		Player player = other.GetComponentInParent<Player>();
		if (player == null) return;

		player.rbody.velocity = arrow.up * Random.Range(minStrength, maxStrength);
		player.Boosting = true;
		GameManager.smoothCam.BoostZoom();
	}
}
