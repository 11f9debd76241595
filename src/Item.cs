/*
 * Moves a pooled pickup left at 2.5 units per second and recycles it past x = -9. When the player
 * touches it, it sets ManagerController's is_robo_heart, stops, and disables its collider so the
 * pickup triggers once, then plays bubble_vo. When that animation completes, it restores the
 * collider, movement and the looping bubble animation, then returns to the pool.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class Item : MonoBehaviour {
	public SkeletonAnimation item_skeletonAnimation;

	private float speed;
	private bool is_move;
	private CircleCollider2D circleCollider;

	private void Start() {
		speed = 2.5f;
		is_move = true;
		circleCollider = GetComponent<CircleCollider2D>();
	}

	private void Update() {
		if(transform.position.x > -9) {
			if(is_move) {
				transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
			}
		}
		else {
			// The collider is re-enabled before pooling so that a reused item can be picked up
			// again.
			circleCollider.enabled = true;
			ObjectPool.instance.PoolObject(gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D collision) {
		if(collision.tag.Equals("player")) {
			ManagerController.instance.is_robo_heart = true;
			item_skeletonAnimation.AnimationState.SetAnimation(0, "bubble_vo", false);
			// Removed first, so a reused item keeps a single subscription.
			item_skeletonAnimation.AnimationState.Complete -= AnimationState_Complete;
			item_skeletonAnimation.AnimationState.Complete += AnimationState_Complete;
			is_move = false;
			circleCollider.enabled = false;
		}
	}

	private void AnimationState_Complete(TrackEntry trackEntry) {
		if(trackEntry.ToString().Equals("bubble_vo")) {
			circleCollider.enabled = true;
			is_move = true;
			item_skeletonAnimation.AnimationState.SetAnimation(0, "bubble", true);
			ObjectPool.instance.PoolObject(gameObject);
		}
	}
}
