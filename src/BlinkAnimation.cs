/*
 * Ends a blink by re-applying the default face, only if that face is still active.
 */
using UnityEngine;

public class BlinkAnimation : SVGAnimationController
{
	Face face;

	public override void Init()
	{
		face = GetComponentInParent<Face>();
	}

	public override void EndAnimation()
	{
		if(face.ActiveFace == Face.FaceType.Default)
		face.SetFace(Face.FaceType.Default);
		base.EndAnimation();
	}
}
