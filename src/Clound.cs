/*
 * Drifts a pooled cloud left by a random 0.01 to 0.07 units per frame, and recycles it once x
 * drops below -9.
 */
using UnityEngine;

public class Clound : MonoBehaviour {
	private float speed;

	private void OnEnable() {
		speed = Random.Range(-0.07f, -0.01f);
	}

	private void Update() {
		if(transform.position.x < -9f) {
			ObjectPool.instance.PoolObject(gameObject);
		}
		transform.Translate(new Vector3(speed, 0, 0));
	}
}
