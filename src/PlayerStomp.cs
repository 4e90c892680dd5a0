/*
 * Each physics step keeps this object 0.3 units above the player's local position.
 */
using UnityEngine;

public class PlayerStomp : MonoBehaviour {
	[HideInInspector] public GameObject player;
	Vector3 offset = Vector3.up * .3f;

	void FixedUpdate () {
		transform.localPosition = player.transform.localPosition + offset;
	}


}
