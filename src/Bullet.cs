/*
 * Moves a pooled projectile and reacts to what it hits. While is_enable is false, Update moves a
 * flying bullet one of two ways. It either travels horizontally in the direction given by the sign
 * of horozital until x passes ±9, or it tweens toward player_pos. A non-flying bullet stays put
 * and returns to the pool after time_live seconds. OnTriggerEnter2D acts by tag: player bullets
 * hitting enemies, and enemy bullets hitting the shield or an unshielded player. Each such hit
 * plays a sound and places a pooled explosion effect.
 */
using DG.Tweening;
using UnityEngine;

public class Bullet : MonoBehaviour {
	public float speed;
	public bool is_fly;
	public float horozital;

	private float count_time_live;
	public float time_live;
	public int dame;
	public bool is_enable;
	public bool is_small_effect;
	public Enemy parent;
	public bool is_nomal;
	public bool is_fly_player;
	public Vector3 player_pos;

	/// <summary>
	/// This runs on every activation, including reuse from the pool, so each bullet_people shot put
	/// into play adds its dame to Data.score.
	/// </summary>
	private void OnEnable() {
		if(gameObject.tag.Equals("bullet_people")) {
			Data.score += dame;
		}
	}

	private void Update() {
		if(!is_enable) {
			if(is_fly) {
				// A negative horozital sends the bullet left; zero or positive sends it right.
				if(horozital < 0) {
					if(is_fly_player) {
						// Duration is distance over speed, and it is tripled in DOMove. For
						// example, distance 6 at speed 4 gives 1.5, so the tween lasts 4.5
						// seconds.
						float time = (Vector3.Distance(player_pos, transform.position) / speed);
						transform.DOMove(player_pos, time * 3f, false).OnComplete(() => {
							// Tweens on this transform are killed before pooling, so a reused
							// bullet does not carry on an old move.
							transform.DOKill(false);
							ObjectPool.instance.PoolObject(gameObject);
						});
					}
					else {
						// An x of ±9 serves as the off-screen bound where a flying bullet is
						// recycled.
						if(transform.position.x > -9f) {
							transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
						}
						else {
							ObjectPool.instance.PoolObject(gameObject);
						}
					}
				}
				else {
					if(transform.position.x < 9f) {
						transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
					}
					else {
						ObjectPool.instance.PoolObject(gameObject);
					}
				}
			}
			else {
				// The counter is reset before pooling, so the next use of this object starts its
				// lifetime from zero.
				if(count_time_live < time_live) {
					count_time_live += Time.deltaTime;
				}
				else {
					count_time_live = 0;
					ObjectPool.instance.PoolObject(gameObject);
				}
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision) {
		if(gameObject.tag.Equals("bullet_people") && collision.tag.Equals("enemy")) {
			// Only flying bullets are recycled on impact; non-flying ones remain until their
			// lifetime runs out.
			if(is_fly) {
				ObjectPool.instance.PoolObject(gameObject);
			}
			if(is_small_effect) {
				SoundManager.PlaySound("nonho");
				GameObject effect = ObjectPool.instance.GetObjectForType("no_small_effect", false, true);
				effect.transform.position = new Vector3(collision.transform.position.x, transform.position.y, -0.7f);
			}
			else {
				SoundManager.PlaySound("noto");
				// A big hit slows the whole game to a fifth of normal speed, and nothing in this
				// class sets Time.timeScale back.
				Time.timeScale = 0.2f;
				GameObject effect = ObjectPool.instance.GetObjectForType("no_kame_effect", false, true);
				effect.transform.position = new Vector3(collision.transform.position.x - 0.25f, transform.position.y - 0.25f, -0.7f);
			}
		}
		else if(gameObject.tag.Equals("bullet_enemy")) {
			if(collision.tag.Equals("shield")) {
				if(is_fly) {
					ObjectPool.instance.PoolObject(gameObject);
				}
				if(is_small_effect) {
					SoundManager.PlaySound("nonho");
					GameObject effect = ObjectPool.instance.GetObjectForType("no_small_effect", false, true);
					// Shield hits place the effect 1.2 units right of the shield and further
					// forward on z than enemy or player hits.
					effect.transform.position = new Vector3(collision.transform.position.x + 1.2f, transform.position.y, -1.7f);
				}
				else {
					SoundManager.PlaySound("noto");
					GameObject effect = ObjectPool.instance.GetObjectForType("no_big_effect", false, true);
					effect.transform.position = new Vector3(collision.transform.position.x + 1.2f, transform.position.y, -1.7f);
				}
			}
			else if(collision.tag.Equals("player") && !ManagerController.instance.is_shield) {
				if(is_fly) {
					ObjectPool.instance.PoolObject(gameObject);
				}
				if(is_small_effect) {
					SoundManager.PlaySound("nonho");
					GameObject effect = ObjectPool.instance.GetObjectForType("no_small_effect", false, true);
					effect.transform.position = new Vector3(collision.transform.position.x, transform.position.y, -0.7f);
				}
				else {
					SoundManager.PlaySound("noto");
					GameObject effect = ObjectPool.instance.GetObjectForType("no_kame_effect", false, true);
					effect.transform.position = new Vector3(collision.transform.position.x - 0.25f, transform.position.y - 0.25f, -0.7f);
				}
			}
		}
	}
}
