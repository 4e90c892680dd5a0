using UnityEngine;

/// <summary>
/// A platform that switches between its start position and start + offset, every switchDelay
/// seconds once Init has run.
/// </summary>
public class SlamSwitchTarget : MonoBehaviour {

	[System.Serializable]
	public struct Parameters {
		public Vector3 offset;
		public float moveTime;
	}

	public GoEaseType easeType;
	public Parameters parameters;
	public float switchDelay;

	bool running;
	bool switched;
	float timer;
	Vector3 startPosition;

	public void Init () {
		startPosition = transform.localPosition;
		switched = false;
		timer = 0f;
		running = true;
	}

	void Update () {
		if (!running) return;
		timer += Time.deltaTime;
		if (timer < switchDelay) return;
		timer = 0f;
		switched = !switched;
		GoTweenConfig config = new GoTweenConfig()
			.localPosition(switched ? startPosition + parameters.offset : startPosition)
			.setEaseType(easeType);
		Go.to(transform, parameters.moveTime, config);
	}

	void OnDisable () {
		Go.killAllTweensWithTarget(transform);
	}
}
