/*
 * Counts each time an advance lands on frame 0, spawns the dummy head instantly on the third, and
 * resets the count on each BeginAnimation.
 */
using UnityEngine;

public class HngahAnimation : SVGAnimationController
{
	[Header("Animation-specific attributes")]
	int play_counts;

	public override void BeginAnimation()
	{
		play_counts = 0;
		base.BeginAnimation();
	}

	public override void AdvanceAnimation()
	{
		base.AdvanceAnimation();
		if(animator.frameIndex == 0) {
			play_counts++;
			if(play_counts == 3) {
				GameManager.dummyHead.SpawnInstant();
			}
		}
	}
}
