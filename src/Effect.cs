/*
 * Plays animation_name once on track 1 whenever the effect is enabled. The object returns to the
 * pool on the next completion event, whichever animation finished.
 */
using Spine.Unity;
using UnityEngine;

public class Effect : MonoBehaviour {
	public SkeletonAnimation skeletonAnimation;
	public string animation_name;

	private void OnEnable() {
		skeletonAnimation.AnimationState.SetAnimation(1, animation_name, false);
		// Removed first, so a reused effect keeps a single subscription.
		skeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
		skeletonAnimation.AnimationState.Complete += AnimationState_Complete;
	}

	private void AnimationState_Complete(Spine.TrackEntry trackEntry) {
		ObjectPool.instance.PoolObject(gameObject);
	}
}
