/*
 * When the animation ends, sets the tired face if the player is tired, otherwise the default face.
 */
using UnityEngine;

public class ReturnToDefaultFaceAnim : SVGAnimationController
{
	Face face;
	Face.FaceType lastFace;

	public override void Init()
	{
		face = GetComponentInParent<Face>();
	}

	public override void BeginAnimation()
	{
		lastFace = face.ActiveFace;
		base.BeginAnimation();
	}

	public override void EndAnimation()
	{
		// An inactive or disabled component returns here, which also skips the base class's frame
		// reset.
		if(!isActiveAndEnabled) return;

		if(face.player.Tired) {
			face.SetFace(Face.FaceType.Tired);
		} else {
			face.SetFace(Face.FaceType.Default);
		}
		base.EndAnimation();
	}
}
