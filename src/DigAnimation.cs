/*
 * Starts the dig animation at once and both particle systems half a second later, using a
 * coroutine so the frame animation isn't held up.
 */
using System.Collections;
using UnityEngine;

public class DigAnimation : SVGAnimationController
{
	[Header("Animation-specific attributes")]
	[SerializeField] ParticleSystem particles1;
	[SerializeField] ParticleSystem particles2;

	public override void BeginAnimation()
	{
		StartCoroutine(StartParticleAnimation());
		base.BeginAnimation();
	}

	IEnumerator StartParticleAnimation()
	{
		yield return new WaitForSeconds(.5f);
		particles1.Play();
		particles2.Play();
	}
}
