/*
 * Runs the lucky wheel: spin starts rotating the frame at a random speed for a random 3 to 5
 * seconds. Update then reads the final angle to pick a reward and save it through Data and
 * PlayerPrefs. A reward popup rises into view and stays for 1.5 s. The wheel object then disables
 * itself and sets Data.current_layer back to 0, and OnEnable resets everything for the next
 * opening.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Utilities;
using PlayerPrefs = Utilities.PlayerPrefs;

public class SpinController : MonoBehaviour {
	public RectTransform frame;
	float time_stop, count_time_stop;
	bool is_spin;
	float speed, z;

	public GameObject add;
	public Image img_add;
	public Text txt_add;
	public Sprite[] imgs;
	Sprite spr;
	int count_add;
	float time_delay_disable;

	void OnEnable()
	{
		is_spin = false;
		add.SetActive (false);
		add.transform.position = new Vector3 (add.transform.position.x, -5f, add.transform.position.z);

		time_delay_disable = 0;
		count_time_stop = 0;
		time_stop = 0;

		count_add = 0;
	}

	void Update()
	{
		if (is_spin) {
			// Each frame rotates by speed plus the z component of the rotation quaternion, in
			// degrees per frame, so the spin rate depends on frame rate.
			z = (frame.rotation.z) + speed;
			frame.Rotate (new Vector3 (0, 0, z));

			if (count_time_stop < time_stop) {
				count_time_stop += Time.deltaTime;
			}
			else{
				//stop spin
				float angle = frame.rotation.eulerAngles.z;
				// The wheel is split into 60 degree sectors starting at 30; the sector from 330
				// degrees through 0 up to 30 gives the red reward. Each reward re-reads the stored
				// count from PlayerPrefs before adding to it.
				if(30<=angle && angle < 90) {
					//1000 gold
					count_add = 1000;
					Data.gold = PlayerPrefs.GetInt(Data.key_gold);
					Data.gold += count_add;
					Data.Save(ref Data.gold, Data.gold, Data.key_gold);

					spr = imgs[1];
				}
				else if(90<=angle && angle<150) {
					//1 exp
					count_add = 1;
					Data.losse_level = PlayerPrefs.GetInt(Data.key_losse_level);
					Data.losse_level += count_add;
					Data.Save(ref Data.losse_level, Data.losse_level, Data.key_losse_level);

					spr = imgs[2];
				}
				else if(150<=angle && angle<210) {
					//250 gold
					count_add = 250;
					Data.gold = PlayerPrefs.GetInt(Data.key_gold);
					Data.gold += count_add;
					Data.Save(ref Data.gold, Data.gold, Data.key_gold);

					spr = imgs[1];
				}
				else if(210<=angle && angle<270) {
					//1 blue
					count_add = 1;
					Data.blue_pean = PlayerPrefs.GetInt(Data.key_blue_pean);
					Data.blue_pean += count_add;
					Data.Save(ref Data.blue_pean, Data.blue_pean, Data.key_blue_pean);

					spr = imgs[3];
				}
				else if(270<=angle && angle<330) {
					//500
					count_add = 500;
					Data.gold = PlayerPrefs.GetInt(Data.key_gold);
					Data.gold += count_add;
					Data.Save(ref Data.gold, Data.gold, Data.key_gold);

					spr = imgs[1];
				}
				else {
					//1 red
					count_add = 1;
					Data.red_pean = PlayerPrefs.GetInt(Data.key_red_pean);
					Data.red_pean += count_add;
					Data.Save(ref Data.red_pean, Data.red_pean, Data.key_red_pean);

					spr = imgs[0];
				}

				img_add.sprite = spr;
				img_add.SetNativeSize();

				txt_add.text = "+" + count_add;
				add.SetActive(true);

				is_spin = false;
			}
		}

		if (add.activeSelf) {
			// The popup starts at y -5 from OnEnable and rises 5 units per second until y reaches
			// -3, about 0.4 s.
			if(add.transform.position.y < -3){
				add.transform.position += new Vector3(0f, 5f * Time.deltaTime, 0f);
			}else{
				if(time_delay_disable < 1.5f){
					time_delay_disable += Time.deltaTime;
				}else{
					this.gameObject.SetActive(false);
					Data.current_layer = 0;
				}
			}
		}
	}

	public void spin()
	{
		// Ignored while spinning or while a reward is shown, so each opening gives one reward.
		if (!is_spin && !add.activeSelf) {
			speed = Random.Range (10f, 15f);

			time_stop = Random.Range (3f, 5f);
			count_time_stop = 0;

			is_spin = true;

		}
	}
}
