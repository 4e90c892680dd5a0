/*
 * A start door registers with GameManager and builds a rotation tween at Start. Trigger disables
 * its collider and swings it to finalRotation.
 */
using UnityEngine;

public class StartDoor : MonoBehaviour {
	[SerializeField] float tweenTime = 0.5f;
	[SerializeField] int finalRotation;
	[SerializeField] GoEaseType easeType;

	AudioClipPlayer _audio;
	Collider2D _collider;

	GoTween triggerTween;
	GoTweenConfig trigger_config;

	void Start () {
		_audio = GetComponent<AudioClipPlayer>();
		_collider = GetComponent<Collider2D>();
		GameManager.startDoor = this;
		// The target angle flips sign in a mirrored level with negative x.
		trigger_config = new GoTweenConfig().rotation(new Vector3(0, 0, finalRotation * Mathf.Sign(transform.parent.parent.localScale.x)), false)
			.setEaseType(easeType)
			.onComplete(c => {
				// This removes only the component, so the door GameObject stays at its final
				// rotation.
				Destroy(this);
			});
	}

	public void Trigger () {
		_collider.enabled = false;
		Go.to(transform, tweenTime, trigger_config);
	}
}
