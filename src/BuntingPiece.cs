/*
 * Sways a bunting flag. On wake each piece gets a random hue at fixed saturation and value, and
 * then each frame it rotates about its local z axis by Perlin noise.
 */
using UnityEngine;
using SVGImporter;

public class BuntingPiece : MonoBehaviour {
	float rotationOffset;

	float t = 0;

	const float maxRotationOffset = 10;

	Vector3 rotationAxis = Vector3.forward;

	float originalRotation;

	float px;
	float py;

	Transform _transform;

	SVGRenderer svgr;

	void Awake () {
		_transform = transform;
		SVGRenderer svgr = _transform.GetComponent<SVGRenderer>();
		svgr.color = Color.HSVToRGB(Random.Range(0f, 1f), 0.6f, 0.85f);
		px = _transform.localPosition.x;
		py = _transform.localPosition.y;
		originalRotation = _transform.localEulerAngles.z;
	}

	void Update () {
		t += Time.deltaTime;
		// Sampling at the piece's own start position, scrolled by time, desynchronises
		// neighbouring pieces. The noise is about 0 to 1, so the angle stays within about 10
		// degrees of originalRotation.
		rotationOffset = Mathf.PerlinNoise(px, py + t);
		float angle = originalRotation + rotationOffset * maxRotationOffset;
		_transform.localRotation = Quaternion.AngleAxis(angle, rotationAxis);
	}
}
