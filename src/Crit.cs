/*
 * Plays a one-shot Spine animation named "animation" each time the object is enabled. The object
 * goes back to the pool when that animation completes.
 */
using Spine.Unity;
using UnityEngine;

public class Crit : MonoBehaviour {
	public SkeletonAnimation skeletonAnimation;

	public void OnEnable() {
		skeletonAnimation.AnimationState.SetAnimation(0, "animation", false);
		// Removed first, so a reused object keeps a single subscription.
		skeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
		skeletonAnimation.AnimationState.Complete += AnimationState_Complete;
	}

	private void AnimationState_Complete(Spine.TrackEntry trackEntry) {
		// Completions of any other animation on this skeleton are ignored.
		if(trackEntry.ToString().Equals("animation")) {
			ObjectPool.instance.PoolObject(gameObject);
		}
	}
}
