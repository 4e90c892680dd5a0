/*
 * Swings the platform's rigidbody around the world position of its Origin child by a fixed angle
 * on each physics step. It also fades a looping sound by how close the leader is.
 */
using UnityEngine;

public class RotatingPlatform : MonoBehaviour {
	Rigidbody2D _rigidbody;
	Vector3 origin;
	[SerializeField] float degreesPerFrame;
	Transform _transform;
	AudioSource _audio;
	Vector3 _position;
	const float dist_rad = 30;

	void Start () {
		_rigidbody = GetComponent<Rigidbody2D>();
		Transform originPoint = transform.Find("Origin");
		if (originPoint == null) {
			throw new System.Exception("Robin mate, you need a GameObject called 'Origin' as a child of a RotatingPlatform");
		}
		// Multiplying by the level's x scale reverses the swing in a mirrored level with negative
		// x.
		degreesPerFrame *= transform.parent.parent.localScale.x;
		origin = originPoint.position;
		_transform = transform;
		_audio = GetComponent<AudioSource>();
		// The random pitch of 0.8 to 1.3 makes each platform's loop sound different.
		_audio.pitch = Random.Range(0.8f, 1.3f);
		_position = _transform.position;
	}

	void FixedUpdate () {
		rotateRigidBodyAroundPointBy(_rigidbody, origin, Vector3.forward, degreesPerFrame);
	}

	void Update () {
		if (!GameManager.gameStarted || _audio == null) {
			return;
		}
		Vector3 playerDelta = _position - GameManager.leader.transform.position;
		float sqrDist = playerDelta.x * playerDelta.x + playerDelta.y * playerDelta.y;
		// Only x and y count. Beyond 30 units the loop is muted, and squared distances avoid a
		// square root for far platforms.
		if (sqrDist > dist_rad * dist_rad) {
			_audio.volume = 0;
			return;
		}
		float dist = Mathf.Sqrt(sqrDist);
		float timeModNormalized = Time.timeScale;
		// At 27 units the volume is (1 - 0.9) * 8.5 = 0.85, and it caps at 1 within about 26.5
		// units. timeScale mutes it when time is paused.
		float newVolume = timeModNormalized * Mathf.Min((1.0f - dist / dist_rad) * 8.5f, 1f);
		_audio.volume = newVolume;
		if (!_audio.isPlaying) {
			_audio.Play();
		}
	}

	public void rotateRigidBodyAroundPointBy (Rigidbody2D rb, Vector3 originPoint, Vector3 axis, float angle) {
		Quaternion newRotation = Quaternion.AngleAxis(angle, axis);
		// The offset from the origin is rotated and the body is moved there. MoveRotation adds the
		// same angle to z so the platform turns with its orbit.
		rb.MovePosition(newRotation * (_transform.position - originPoint) + originPoint);
		Quaternion newRigidbodyRotation = _transform.rotation * newRotation;
		float newRigidbodyRotationEuler = newRigidbodyRotation.eulerAngles.z;
		rb.MoveRotation(newRigidbodyRotationEuler);
	}
}
