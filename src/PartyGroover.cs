using UnityEngine;
using SVGImporter;

/// <summary>
/// A dancing pode at the party: its body bobs while its legs stay planted at their own positions.
/// The legs are drawn just behind the body's sorting_order.
/// </summary>
public class PartyGroover : MonoBehaviour {
	public int sorting_order;
	public Transform body;
	[SerializeField] Color colour = Color.white;

	const float bounce = 0.3f, speed = 6f;
	const int legPointCount = 15;

	Leg[] legs;
	Vector3[] feet;
	Vector3 bodyStart;
	float t;

	void Start () {
		body.GetComponent<SVGRenderer>().sortingOrder = sorting_order;
		bodyStart = body.localPosition;
		// The phase comes from the position rather than Random, so the level seed is left alone.
		t = transform.position.x;

		legs = GetComponentsInChildren<Leg>();
		feet = new Vector3[legs.Length];
		for (int i = 0; i < legs.Length; i++) {
			legs[i].Init(colour);
			feet[i] = legs[i].transform.position;
			legs[i].legControlPoints = new Vector3[legPointCount];
		}
		Dance();
	}

	void Update () {
		t += Time.deltaTime * speed;
		Dance();
	}

	void Dance () {
		body.localPosition = bodyStart + Vector3.up * Mathf.Abs(Mathf.Sin(t)) * bounce;
		// Points are relative to the body, as Tentacles gives them.
		for (int i = 0; i < legs.Length; i++) {
			for (int j = 0; j < legPointCount; j++) {
				legs[i].legControlPoints[j] = Vector3.Lerp(Vector3.zero, feet[i] - body.position, j / (float)(legPointCount - 1));
			}
		}
	}
}
