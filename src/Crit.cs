using Spine.Unity;
using UnityEngine;

/// <summary>
/// One-shot critical-hit animation that returns itself to the pool once it finishes.
/// </summary>
public class Crit : MonoBehaviour {
	public SkeletonAnimation skeletonAnimation;

	public void OnEnable() {
		skeletonAnimation.AnimationState.SetAnimation(0, "animation", false);
		// The handler is added on every enable and never removed, so a reused object gains one
		// more subscription each time.
		skeletonAnimation.AnimationState.Complete += AnimationState_Complete;
	}

	private void AnimationState_Complete(Spine.TrackEntry trackEntry) {
		if(trackEntry.ToString().Equals("animation")) {
			ObjectPool.instance.PoolObject(gameObject);
		}
	}
}
