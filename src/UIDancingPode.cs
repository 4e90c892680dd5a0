/*
 * Moves a dancer sprite in a small circle around its starting position, with a random colour and a
 * random horizontal flip. The phase is taken from its on-screen position, so neighbours move out
 * of step.
 */
using UnityEngine;

public class UIDancingPode : MonoBehaviour
{
	private SVGImporter.SVGRenderer _renderer;
	private Transform               _transform;

	Vector3 oldPos;

	const     float   radius = 0.2f, speed = 3f;
	float     t;

	[SerializeField] private Color[] colours;

	Vector3 newPos = Vector3.zero;

	void Awake()
	{
		_renderer = GetComponent<SVGImporter.SVGRenderer>();

		Color.RGBToHSV(colours[Random.Range(0, colours.Length)], out float h, out float s, out float v);

		s *= 0.75f;

		_renderer.color = Color.HSVToRGB(h, s, v);

		_renderer.color = colours[Random.Range(0, colours.Length)];

		_transform = transform;

		// Flips x with a 50% chance and forces z scale to 1.
		_transform.localScale = new Vector3(_transform.localScale.x * (Random.Range(0f, 1f) < 0.5f ? -1 : 1), transform.localScale.y, 1);
		
		oldPos = _transform.localPosition;

		Vector2 pos = Camera.main.WorldToViewportPoint(oldPos);

		float x = pos.x;
		float y = pos.y - 1;

		// Phase is (x + y - 1) · 2π from viewport coordinates; for example (0.25, 1) gives 0.25 ·
		// 2π = π/2.
		t = x + y;

		t *= Mathf.PI * 2;
	}

	private void Start()
	{
		SVGImporter.SVGFrameAnimator anim = GetComponent<SVGImporter.SVGFrameAnimator>();
		anim.SetVisible(false);
		anim.SetVisible(true);
		anim.SetColor(_renderer.color, true);
	}

	void Update()
	{
		// At 3 rad/s with radius 0.2, one loop takes 2π/3 ≈ 2.1 s.
		t += Time.deltaTime * speed;

		newPos.x = oldPos.x + Mathf.Cos(t) * radius;
		newPos.y = oldPos.y + Mathf.Sin(t) * radius;

		_transform.localPosition = newPos;
	}
}
