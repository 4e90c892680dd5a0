/*
 * Three progress icons for the pod. Start dims all three. EnableButton lights the chosen icon,
 * dims the other two and pops the chosen one from half scale back to 1 over 1 s with a BackOut
 * ease.
 */
using UnityEngine;

public class ProgressIcons : MonoBehaviour {
	public enum Icon { Scribble, Hat, Tick };

	[SerializeField] Transform scribble;
	[SerializeField] Transform hat;
	[SerializeField] Transform tick;
	[SerializeField] Color scribbleOff;
	[SerializeField] Color scribbleOn;
	[SerializeField] Color hatOff;
	[SerializeField] Color hatOn;
	[SerializeField] Color tickOff;
	[SerializeField] Color tickOn;

	SVGImporter.SVGRenderer scribbleSVG;
	SVGImporter.SVGRenderer hatSVG;
	SVGImporter.SVGRenderer tickSVG;

	GoTweenConfig enableConfig;
	
	void Start () {
		scribbleSVG = scribble.GetComponent<SVGImporter.SVGRenderer>();
		hatSVG = hat.GetComponent<SVGImporter.SVGRenderer>();
		tickSVG = tick.GetComponent<SVGImporter.SVGRenderer>();

		enableConfig = new GoTweenConfig().scale( 1f, false ).setEaseType( GoEaseType.BackOut );

		scribbleSVG.color = scribbleOff;
		hatSVG.color = hatOff;
		tickSVG.color = tickOff;
	}

	public void EnableButton ( Icon icon ) {
		// Starts as the scribble, so an icon value outside the three cases still animates the
		// scribble while the colours stay unchanged.
		Transform t = scribble;
				 if ( icon == Icon.Scribble ) {
			scribbleSVG.color = scribbleOn;
			hatSVG.color = hatOff;
			tickSVG.color = tickOff;
		} else if ( icon == Icon.Hat ) {
			t = hat;
			scribbleSVG.color = scribbleOff;
			hatSVG.color = hatOn;
			tickSVG.color = tickOff;
		} else if ( icon == Icon.Tick ) {
			t = tick;
			scribbleSVG.color = scribbleOff;
			hatSVG.color = hatOff;
			tickSVG.color = tickOn;
		}
		t.localScale = Vector3.one * .5f;
		GoTween g = Go.to( t, 1f, enableConfig );
		g.autoRemoveOnComplete = true;
	}
}
