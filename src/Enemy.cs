/*
 * Drives one enemy. It first slides left 3.25 units from its spawn x, then, while Data.game_state
 * is 1, alternates random waits with moves made through its Actor and attacks played as Spine
 * animations. At an attack's "hit" event, atk either plays the attached bullet_atk2 animation or
 * fires a pooled projectile at the player's position, while atk2 fires a burst of pooled bullets.
 * Completion callbacks then return the enemy to idle and restart the attack timer. Damage from
 * player bullets or set_heath shrinks the blood bar; at zero the "die" animation plays, and its
 * completion removes the enemy from ManagerController's list and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvmeTo;
using Spine.Unity;
using Spine;

public class Enemy : MonoBehaviour {
	// Move
	private float time_to_move;
	private float count_time_to_move;
	public float max_time_delay_move;
	public float min_time_delay_move;

	// Attack
	public float max_time_delay_attack;
	public float min_time_delay_attack;
	/// <summary>
	/// This is the percent chance that an attack uses atk2, compared against a roll from 0 to 99.
	/// </summary>
	public int ratio_skill;
	public float heath;
	public float speed;


	private Actor actor;
	private bool is_moving;

	// Attak
	private float time_to_attack;
	private float count_time_to_attack;


	private SkeletonAnimation enemy_skeletonAnimation;
	public Transform bullet_position;
	public Transform skill_position;
	public SkeletonAnimation bullet_atk2;
	/// <summary>
	/// Set for the whole attack and cleared only by random_attack; while it is set, Update neither
	/// moves nor starts attacks.
	/// </summary>
	private bool is_attacking;
	/// <summary>
	/// Keeps one attack from firing twice if its "hit" event repeats.
	/// </summary>
	private bool is_create_bullet;
	/// <summary>
	/// Holds 1 for atk and 2 for atk2; the event and completion handlers branch on it.
	/// </summary>
	private int type_bullet;
	public string name_bullet;

	public float current_heath;
	public GameObject blood;

	public Transform player;


	private bool is_start;
	/// <summary>
	/// Set to the spawn x minus 3.25; the entry slide stops here.
	/// </summary>
	private float tranform_x_target;
	private Player player_controller;
	/// <summary>
	/// After a hit from a bullet whose is_nomal is false, further such bullets are ignored for 1.5
	/// seconds.
	/// </summary>
	private bool is_hurt;
	public bool skill_fly;
	public string skill_name;
	public int number_bullet;
	private float count_time_hurt;

	private bool is_die;
	public GameObject hand;
	public GameObject touch;
	public bool is_rotation;

	private void Start() {
		// Both timers start at zero with random targets drawn up to the configured maxima.
		random_move(max_time_delay_move);
		actor = gameObject.GetComponent<Actor>();
		is_moving = false;
		enemy_skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();

		random_attack(max_time_delay_attack);
		is_attacking = false;
		is_create_bullet = false;
		current_heath = heath;
		is_start = false;
		tranform_x_target = gameObject.transform.position.x - 3.25f;
		// player must be assigned and carry a Player component.
		player_controller = player.GetComponent<Player>();
		is_hurt = false;

		// The tutorial hint is shown only while touch_first_enemy is still 0.
		if(Data.touch_first_enemy == 0 && hand != null) {
			hand.SetActive(true);
			touch.SetActive(true);
		}
		is_die = false;
	}

	private void Update() {
		// The else branch runs until the entry slide ends and again after death, but it moves the
		// enemy only while it is right of tranform_x_target.
		if(is_start && !is_die) {
			// The timers advance only while the enemy is neither moving nor attacking, so waits
			// never overlap actions.
			if(Data.game_state == 1 && !is_attacking && !is_moving) {
				if(count_time_to_move > time_to_move) {
					move();
				}
				else {
					count_time_to_move += Time.deltaTime;
				}

				if(count_time_to_attack > time_to_attack) {
					attack();
				}
				else {
					count_time_to_attack += Time.deltaTime;
				}
			}
		}
		else {
			if(gameObject.transform.position.x > tranform_x_target) {
				gameObject.transform.position = new Vector3(gameObject.transform.position.x - Time.deltaTime * speed, gameObject.transform.position.y, 0);
			}
			else {
				is_start = true;
			}
		}

		if(is_hurt) {
			if(count_time_hurt < 1.5f) {
				count_time_hurt += Time.deltaTime;
			}
			else {
				count_time_hurt = 0;
				is_hurt = false;
			}
		}
	}

	private void random_move(float max_time) {
		time_to_move = UnityEngine.Random.Range(min_time_delay_move, max_time);
		count_time_to_move = 0;
		is_moving = false;
	}

	private void move() {
		if(!is_moving) {
			is_moving = true;

			float x_move = Random.Range(3.9f, 6.4f);
			float y_move;

			// The roll is 0 to 99, so half the moves pick any y in ±2.3 and half pick a y between
			// -2.3 and the player's y.
			float rand = Random.Range(0, 1000) % 100;
			if(rand < 50) {
				y_move = Random.Range(-2.3f, 2.3f);
			}
			else {
				y_move = Random.Range(-2.3f, player.position.y);
			}

			float distance = Vector2.Distance(transform.position, new Vector2(x_move, y_move));

			// For example, going from (8,0) to (5,0) at speed 2 takes 1.5 seconds; any time below
			// 1 second is raised to 1.
			float time = distance / speed;
			if(time < 1) {
				time = 1;
			}

			// The callback after the move calls random_move, which clears is_moving and draws a
			// new wait, so moves never overlap.
			actor.addAction(new ActionSequence(
				new ActionMoveTo(x_move, y_move, time, Interpolation.sine),
				new ActionRunnable(() => {
					random_move(max_time_delay_move);
				})
			));
		}
	}

	private void random_attack(float max_time) {
		time_to_attack = UnityEngine.Random.Range(min_time_delay_attack, max_time);
		count_time_to_attack = 0;
		is_attacking = false;
		is_create_bullet = false;
	}

	private void attack() {
		if(!is_attacking) {
			is_attacking = true;
			// With ratio_skill 30, rolls 0 to 29 choose atk2 and the other 70 choose atk.
			int skill = UnityEngine.Random.Range(0, 1000) % 100;
			string animation_name;
			if(skill < ratio_skill) {
				animation_name = "atk2";
				type_bullet = 2;
			}
			else {
				animation_name = "atk";
				type_bullet = 1;
				if(is_rotation) {
					// The angle points from the player to this enemy; the rotation is reset to
					// identity when the attack ends.
					float angle = Mathf.Atan2(transform.position.y - player.position.y, transform.position.x - player.position.x) * Mathf.Rad2Deg;
					transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				}
			}
			enemy_skeletonAnimation.AnimationState.SetAnimation(0, animation_name, false);
			// Removed first, so each event or completion calls them once; is_create_bullet and
			// is_attacking keep a single shot per attack.
			enemy_skeletonAnimation.AnimationState.Event -= Enemy_AnimationState_Event;
			enemy_skeletonAnimation.AnimationState.Complete -= Enemy_AnimationState_Complete;
			enemy_skeletonAnimation.AnimationState.Event += Enemy_AnimationState_Event;
			enemy_skeletonAnimation.AnimationState.Complete += Enemy_AnimationState_Complete;
		}
	}

	private void Enemy_AnimationState_Complete(TrackEntry trackEntry) {
		if(trackEntry.ToString().Equals("die")) {
			ManagerController.instance.enemies.Remove(gameObject);
			gameObject.SetActive(false);
		}
		else if(!is_die) {
			// An atk ends here only when skill_fly is true; otherwise
			// Bullet2_AnimationState_Complete ends it once bullet_atk2 finishes.
			if((type_bullet == 2 && is_attacking) || (type_bullet == 1 && skill_fly && is_attacking)) {
				if(is_rotation) {
					transform.rotation = Quaternion.identity;
				}
				enemy_skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
				random_attack(max_time_delay_attack);
			}
		}
		else {
			ManagerController.instance.enemies.Remove(gameObject);
			gameObject.SetActive(false);
		}
	}

	private void Enemy_AnimationState_Event(TrackEntry trackEntry, Spine.Event e) {
		if(!is_die) {
			if(e.Data.Name.Equals("hit") && !is_create_bullet) {
				if(type_bullet == 1) {
					// The integer Range excludes 6, so one of five sounds is picked.
					int rand = UnityEngine.Random.Range(1, 6);
					SoundManager.PlaySound("skillquai" + rand);
					if(!skill_fly) {
						bullet_atk2.gameObject.SetActive(true);
						bullet_atk2.AnimationState.SetAnimation(0, "animation", false);
						bullet_atk2.AnimationState.Complete -= Bullet2_AnimationState_Complete;
						bullet_atk2.AnimationState.Complete += Bullet2_AnimationState_Complete;
					}
					else {
						GameObject bullet = ObjectPool.instance.GetObjectForType(skill_name, false, true);
						bullet.transform.position = skill_position.position;
						// The projectile targets where the player is at firing time, not where the
						// player moves later.
						bullet.GetComponent<Bullet>().player_pos = player.position;
					}
				}
				else {
					// The burst runs as a coroutine apart from the animation, so the attack may
					// end before all bullets are out.
					StartCoroutine(CreateBullet());
				}
				is_create_bullet = true;
			}
		}
	}

	/// <summary>
	/// The first bullet fires at once, then the rest follow 0.2 to 0.4 seconds apart, each shifted
	/// up to 0.8 vertically from bullet_position; a number_bullet of 0 fires none.
	/// </summary>
	IEnumerator CreateBullet() {
		SoundManager.PlaySound("skill2");
		float time_delay = 0.0f;
		float delta_y = 0;
		int count = 0;
		while(count < number_bullet) {
			yield return new WaitForSeconds(time_delay);

			GameObject bullet = ObjectPool.instance.GetObjectForType(name_bullet, false, true);
			bullet.transform.position = bullet_position.position + new Vector3(0, delta_y, 0);

			time_delay = Random.Range(0.2f, 0.4f);
			delta_y = Random.Range(-0.8f, 0.8f);
			count++;
		}
	}

	/// <summary>
	/// Ends a non-flying atk by hiding bullet_atk2, going back to idle, and drawing a new attack
	/// timer.
	/// </summary>
	private void Bullet2_AnimationState_Complete(TrackEntry trackEntry) {
		if(is_rotation) {
			transform.rotation = Quaternion.identity;
		}
		enemy_skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
		bullet_atk2.gameObject.SetActive(false);
		random_attack(max_time_delay_attack);
	}

	private void OnTriggerEnter2D(Collider2D collision) {
		if(collision.tag.Equals("bullet_people")) {
			if(current_heath > 0) {
				Bullet bullet = collision.GetComponent<Bullet>();
				// Bullets with is_nomal true always hit; the others hit only outside the hurt
				// window and then open it.
				if(bullet.is_nomal || (!bullet.is_nomal && !is_hurt)) {
					if(!bullet.is_nomal) {
						is_hurt = true;
					}
					int dame = bullet.dame;
					int dame_total = dame;
					// For example, with dame 10, saiya adds 5 and a crit adds another 5, for a
					// total of 20. With dame 5, each bonus is RoundToInt(2.5), which gives 2.
					if(Data.saiya) {
						dame_total += Mathf.RoundToInt(dame * 0.5f);
					}

					// A roll below 25 out of 0 to 99 gives a 25% chance of a crit.
					int rand = Random.Range(0, 1000) % 100;
					if(rand < 25) {
						dame_total += Mathf.RoundToInt(dame * 0.5f);
						GameObject critter = ObjectPool.instance.GetObjectForType("crit", false, true);
						critter.transform.position = new Vector3(transform.position.x - 0.5f, collision.transform.position.y + 0.25f, -1.5f);
					}

					GameObject txt = ObjectPool.instance.GetObjectForType("txt", false, true);
					LabelGui labelGui = txt.GetComponent<LabelGui>();
					labelGui.setText("-" + dame_total);
					labelGui.Build();

					txt.transform.position = new Vector3(transform.position.x, collision.transform.position.y, -1.7f);

					current_heath -= dame_total;
					// Health is clamped at zero and the die completion is resubscribed, so the
					// completion handler will deactivate the enemy.
					if(current_heath <= 0) {
						current_heath = 0;
						is_die = true;
						enemy_skeletonAnimation.AnimationState.SetAnimation(0, "die", false);
						enemy_skeletonAnimation.AnimationState.Complete -= Enemy_AnimationState_Complete;
						enemy_skeletonAnimation.AnimationState.Complete += Enemy_AnimationState_Complete;
					}
					// The bar's x scale is the remaining fraction of health; for example, 30 of
					// 120 gives 0.25.
					blood.transform.localScale = new Vector2(current_heath / heath, 1);
				}
			}
		}
	}

	private void OnMouseDown() {
		if(Data.game_state == 1) {
			player_controller.set_hit(transform, false);
			// The hint hides here, and Start shows it only while touch_first_enemy is 0.
			if(Data.touch_first_enemy == 0 && hand != null) {
				Data.Save(ref Data.touch_first_enemy, 1, Data.key_first_touch_enemy);
				hand.SetActive(false);
				touch.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Applies direct damage without crits or the hurt window and adds the amount to Data.score;
	/// once health is 0 it does nothing. The parameter shadows the field, hence this.heath.
	/// </summary>
	public void set_heath(int heath) {
		if(current_heath > 0) {
			current_heath -= heath;
			Data.score += heath;
			if(current_heath <= 0) {
				current_heath = 0;
				is_die = true;
				enemy_skeletonAnimation.AnimationState.SetAnimation(0, "die", false);
				enemy_skeletonAnimation.AnimationState.Complete -= Enemy_AnimationState_Complete;
				enemy_skeletonAnimation.AnimationState.Complete += Enemy_AnimationState_Complete;
			}
			blood.transform.localScale = new Vector2(current_heath / this.heath, 1);
		}
	}

	/// <summary>
	/// Only false has an effect: it freezes bullet_atk2's animation, puts the enemy back to idle,
	/// and draws a new attack timer.
	/// </summary>
	public void set_skill(bool is_active) {
		if(!is_active) {
			bullet_atk2.AnimationState.TimeScale = 0;
			enemy_skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
			random_attack(max_time_delay_attack);
		}
	}
}
