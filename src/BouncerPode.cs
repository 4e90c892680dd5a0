using UnityEngine;

/// <summary>
/// The bouncer at the party door; it squashes and springs back each time BouncerNope turns someone
/// away.
/// </summary>
public class BouncerPode : MonoBehaviour {
	[SerializeField] Vector3 nopeSquash = new Vector3(1.25f, 0.8f, 1f);

	Vector3 originalScale;
	GoTweenConfig nopeConfig;

	void Start () {
		originalScale = transform.localScale;
		nopeConfig = new GoTweenConfig().scale(originalScale, false).setEaseType(GoEaseType.ElasticOut);
	}

	public void Nope () {
		Go.killAllTweensWithTarget(transform);
		transform.localScale = Vector3.Scale(originalScale, nopeSquash);
		Go.to(transform, 0.6f, nopeConfig);
	}
}
