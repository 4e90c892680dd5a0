/*
 * Colours the enter-level particle burst from the current foreground colour, raised by 0.05 in HSV
 * value and capped at 1, for TransitionManager to play.
 */
using UnityEngine;

public class UIEnterLevelTransition : MonoBehaviour
{

	public ParticleSystem ps;

	private TransitionManager tm;

	public Color colour0;
	public Color colour1;
	
	void Awake()
	{
		ps = GetComponent<ParticleSystem>();

		tm = GetComponentInParent<TransitionManager>();

		ps.Simulate(0.0f, true, true);
	}
	
	public void Init()
	{
		colour0 = ColorManager.colorFG;
		
		Color.RGBToHSV(colour0, out float h, out float s, out float v);

		v = Mathf.Min(1f, v + 0.05f);
		
		colour0 = Color.HSVToRGB(h, s, v);

		var m = ps.main;

		m.startColor = colour0;
	}
}
