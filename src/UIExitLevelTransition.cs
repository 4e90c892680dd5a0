/*
 * Keeps the exit-level particle system paused at 0.01 s until TransitionManager plays it; Init
 * makes the particles start in the foreground colour and stores a brightened copy in colour1.
 */
using UnityEngine;

public class UIExitLevelTransition : MonoBehaviour
{

	public ParticleSystem ps;

	private TransitionManager tm;

	public Color colour0;
	public Color colour1;
	
	void Awake()
	{
		ps = GetComponent<ParticleSystem>();

		tm = GetComponentInParent<TransitionManager>();
		
		ps.time = 0.01f;
		ps.Pause();
	}

	public void Init()
	{
		var m = ps.main;

		colour0 = ColorManager.colorFG;

		Color.RGBToHSV(colour0, out float h, out float s, out float v);

		v = Mathf.Min(1f, v + 0.05f);
		
		colour1 = Color.HSVToRGB(h, s, v);
		
		m.startColor = colour0;
	}
}
