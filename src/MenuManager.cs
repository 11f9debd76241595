/*
 * Drives the menu scene by opening and closing panels and recording the open one in
 * Data.current_layer, so Escape and the close buttons know where to return. Panels share state
 * through the static Data class and PlayerPrefs. The shop buys and selects heroes with gold, and
 * the map places the selected hero on level buttons and flies it between them. Opening the lucky
 * panel stores the next spin time, which a once-per-second timer counts down. Each panel change
 * also picks which menu music clip plays.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;
using Utilities;
using PlayerPrefs = Utilities.PlayerPrefs;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour {
	public GameObject menu, shop, map, setting, lucky, topscore, rename;
	public GameObject[] maps, map_enemies;
	public Transform[] map_gokus;
	public Button[] map_buttons;
	public Text[] map_txt_levels;

	SkeletonGraphic skeletonGraphic_character;
	public SkeletonGraphic[] skeletonDataAssets_character_slecteds;
	public InforController[] inforControllers;
	public Player[] players;
	public Sprite[] sprites;
	public Image[] image_buttons;
	int id_character;

	public Image img_button_shop, img_button_music, frame_cost;
	public Sprite[] button_shop_sprites, button_music_sprites;
	int[] cost;

	public Button lucky_button;
	public Text time_lucky_left;

	public Text txt_gold, txt_cost;
	int current_gold, delta;
	float delay_time;
	bool is_change_cost;

	int current_id_map, current_level_map_goku;
	bool is_fly;
	public Button play_map_bt;

	public AudioClip[] menu_clip;
	int clip_curent;
	AudioClip clip_play_curent;
	public AudioSource audioSource;

	void Start()
	{
		// Price of each hero, indexed by hero id; hero 0 is free. Example: hero 3 costs 15000
		// gold.
		cost = new int[]{0, 2000, 10000, 15000, 30000, 50000, 100000, 175000, 300000};

		Data.Init ();
		// Only a fresh start moves the selected level to the newest unlocked level, at most the last
		// (16; unlock 17 marks all cleared); returning from a game keeps the previous choice.
		if (!Data.back_menu)
			Data.id_level_select = Data.id_level_unlock < 17 ? Data.id_level_unlock : 16;

		img_button_music.sprite = button_music_sprites [Data.music];


		// The button starts disabled so set_lucky_button computes the countdown; called again each
		// second, it keeps the timer text current and enables the button once the next spin time
		// has passed.
		lucky_button.interactable = false;
		set_lucky_button ();
		InvokeRepeating("set_lucky_button", 0, 1f);

		current_gold = Data.gold;
		is_change_cost = false;
		delta = 0;

		is_fly = false;
		// Reopens whatever panel Data.current_layer records, so returning to this scene restores
		// the earlier panel.
		set_enable_layer (Data.current_layer);

		string player_name = PlayerPrefs.GetString (Data.key_name, string.Empty);

		// A first launch gets a random name of the form Player plus four digits, saved so later
		// launches reuse it.
		if (player_name.Equals (string.Empty)) {
			player_name = "Player" + Random.Range (1000, 9999);
			Data.Save (ref Data.name, player_name, Data.key_name);
		} else {
			Data.name = player_name;
		}
	}

	void Update()
	{
		// Counts the shown gold down after a purchase: every 0.05 s it drops by delta until it is
		// no longer above Data.gold, then snaps to the real value. Example: a 2000 gold hero gives
		// delta 100, so about 20 steps over roughly one second.
		if (is_change_cost) {
			if (Data.gold < current_gold) {
				if (delay_time < 0.05f) {
					delay_time += Time.deltaTime;
				} else {
					delay_time = 0;
					current_gold -= delta;
				}
			} else {
				is_change_cost = false;
				current_gold = Data.gold;
			}

			txt_gold.text = current_gold.ToString();
		}

		// Escape quits from the main menu layer and otherwise closes the layer currently recorded.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (Data.current_layer == 0) {
				Application.Quit ();
			} else {
				set_disable_layer (Data.current_layer);
			}
		} 
	}

	public void select_character(int id_character)
	{
		// Icons lit on each of the four stat bars, per hero.
		int[] stat0_levels = new int[]{1, 2, 3, 4, 5, 6, 7, 8, 9};
		int[] stat1_levels = new int[]{2, 3,  4, 4,     5, 5,   6,  7, 8};
		int[] stat2_levels = new int[]{2, 2, 3, 3,    4, 5,     6, 6,    7};
		int[] stat3_levels = new int[]{1,    2,    3,      4,   4, 4,   5, 5, 6};

		inforControllers [0].set_level (stat0_levels [id_character]);
		inforControllers [1].set_level (stat1_levels [id_character]);
		inforControllers [2].set_level (stat2_levels [id_character]);
		inforControllers [3].set_level (stat3_levels [id_character]);
		
		// Only owned heroes and the next one in line can be selected; a hero further ahead shows
		// its stats but hides the buy button and leaves Data.id_player_select unchanged. Example:
		// with hero 2 unlocked, hero 3 shows its price 15000 and hero 5 hides the button.
		if (Data.id_player_unlock + 1 < id_character) {
			img_button_shop.gameObject.SetActive (false);
			frame_cost.gameObject.SetActive (false);
			txt_cost.gameObject.SetActive (false);
		} else {
			Data.id_player_select = id_character;
			img_button_shop.gameObject.SetActive (true);

			// Owned heroes show the first shop sprite, which button_in_shop treats as continue to
			// the map; the next hero shows the second sprite with its price.
			if (id_character <= Data.id_player_unlock) {
				img_button_shop.sprite = button_shop_sprites [0];
				frame_cost.gameObject.SetActive (false);
				txt_cost.gameObject.SetActive (false);
			} else {
				img_button_shop.sprite = button_shop_sprites [1];
				frame_cost.gameObject.SetActive (true);
				txt_cost.gameObject.SetActive (true);
				txt_cost.text = cost [id_character].ToString ();
			}

			img_button_shop.SetNativeSize ();
		}

		// Every preview skeleton is hidden and every button dimmed before the chosen one is shown
		// and lit.
		for (int i = 0; i < skeletonDataAssets_character_slecteds.Length; i++) {
			skeletonDataAssets_character_slecteds [i].gameObject.SetActive (false);
			image_buttons [i].color = new Color32 (84, 84, 84, 255);
		}

		string[] animations = new string[]{"attack", "idle", "kame", "skill1", "skill2"};
		string animation = animations [Random.Range (0, animations.Length - 1)];

		this.id_character = id_character;
		skeletonDataAssets_character_slecteds [id_character].gameObject.SetActive (true);
		image_buttons [id_character].color = new Color32 (255, 255, 255, 255);
		skeletonDataAssets_character_slecteds[id_character].AnimationState.SetAnimation(0, animation, false);

		// Removed first, so each skeleton keeps a single subscription however often it is selected.
		skeletonDataAssets_character_slecteds[id_character].AnimationState.Complete -= AnimationState_Complete;
		skeletonDataAssets_character_slecteds[id_character].AnimationState.Complete += AnimationState_Complete;
	}

	/// <summary>
	/// Runs each time the selected preview finishes an animation and starts another random one on
	/// the hero in the id_character field, so the preview keeps playing.
	/// </summary>
	void AnimationState_Complete (TrackEntry trackEntry)
	{
		string[] animations = new string[]{"attack", "idle", "kame", "skill1", "skill2"};
		string animation = animations [Random.Range (0, animations.Length - 1)];

		skeletonDataAssets_character_slecteds[id_character].AnimationState.SetAnimation(0, animation, false);
	}

	public void set_enable_layer(int id_layer)
	{
		switch (id_layer) {
		case 0://menu
			AdMobController.instansce.HideBanner ();
			clip_curent = 0;
			Data.current_layer = id_layer;
			menu.SetActive (true);
			break;
		case 1://setting
			// The setting panel toggles: a second call while it is open hides it and returns to
			// layer 0.
			if (!setting.activeSelf) {
				setting.SetActive (true);
				Data.current_layer = id_layer;
			} else {
				Data.current_layer = 0;
				setting.SetActive (false);
			}
			break;
		case 2://shop
			AdMobController.instansce.HideBanner ();
			Data.current_layer = id_layer;
			shop.SetActive (true);
			// The gold text is read from PlayerPrefs here, while the counter in Update starts from
			// Data.gold.
			txt_gold.text = PlayerPrefs.GetInt (Data.key_gold).ToString ();
			id_character = Data.id_player_select;
			select_character (id_character);
			break;
		case 3://map
			AdMobController.instansce.ShowBanner ();
			clip_curent = 1;
			Data.current_layer = id_layer;
			// Each map holds seven levels, so the map holding the newest unlocked level opens
			// first; e.g. unlock 9 opens map 1.
			current_id_map = Data.id_level_unlock / 7;
			set_maps ();
			set_map_enemies (Data.id_level_select);
			set_map_goku (Data.id_level_select);

			// After a game the hero flies to the newest unlocked level; select_level lets this
			// through even if a flight is marked as running.
			if (Data.back_menu) {
				select_level (Data.id_level_unlock);	
			}

			set_view_bt_play_map (true, Data.id_level_select);
			map.SetActive (true);
			break;
		case 4://lucky
			Data.current_layer = id_layer;

			//count spins of the current day
			string current_day = System.DateTime.Now.ToString("dd-MM-yyyy");
			// Spins are counted per calendar day by comparing the stored date string; a new day
			// restarts the count at 1.
			if (current_day.Equals (PlayerPrefs.GetString (Data.key_time_reset_delta_time_spin))) {
				Data.Save(ref Data.delta_time_spin, Data.delta_time_spin + 1, Data.key_delta_time_spin);
			} else {
				Data.Save(ref Data.delta_time_spin, 1, Data.key_delta_time_spin);
				PlayerPrefs.SetString (Data.key_time_reset_delta_time_spin, current_day);
				PlayerPrefs.Flush ();
			}

			//set ngay thang nam gio
			PlayerPrefs.SetString(Data.key_time_last_spin, System.DateTime.Now.Ticks.ToString());
			// Wait grows by one hour per spin that day.
			ulong delta_time_next_spin = (ulong)(Data.delta_time_spin * System.TimeSpan.TicksPerHour);
			// Opening this panel itself records the spin. Example: on the third opening of a day,
			// the next spin is allowed three hours from now.
			ulong time_next_spin = (ulong)System.DateTime.Now.Ticks + delta_time_next_spin;
			PlayerPrefs.SetString (Data.key_time_next_spin, time_next_spin.ToString ());
			PlayerPrefs.Flush ();

			lucky_button.interactable = false;
			set_lucky_button ();
			lucky.SetActive (true);
			break;
		case 5://topscore
			topscore.SetActive (true);
			Data.current_layer = id_layer;
			break;
		case 6://rename
			rename.SetActive (true);
			Data.current_layer = id_layer;
			break;
		}

		// Layers that don't set clip_curent keep the previous clip; set_clip restarts playback
		// only when the clip changes.
		set_clip (menu_clip [clip_curent]);
	}

	public void set_disable_layer(int id_layer)
	{
		switch (id_layer) {
		case 0://menu
			menu.SetActive (false);
			break;
		case 1://setting
			Data.current_layer = 0;
			clip_curent = 0;
			setting.SetActive (false);
			break;
		case 2://shop
			Data.current_layer = 0;
			clip_curent = 0;
			shop.SetActive (false);
			break;
		case 3://map
			AdMobController.instansce.HideBanner ();
			map.SetActive (false);
			// Closing the map returns to the shop if its panel is still open, otherwise to the
			// main menu and its music.
			if (shop.activeInHierarchy) {
				Data.current_layer = 2;
			} else {
				Data.current_layer = 0;
				clip_curent = 0;
			}
			break;
		case 4://lucky
			
			break;
		case 5://topscore
			topscore.SetActive (false);
			Data.current_layer = 0;
			break;
		case 6://rename
			rename.SetActive (false);
			// The rename panel opens over the top score panel, so closing it returns to layer 5.
			Data.current_layer = 5;
			break;
		}

		set_clip (menu_clip [clip_curent]);
	}

	public void select_level(int level)
	{
		// A new flight starts only when the hero is not already flying, except on a return from a
		// game; levels 17 and above are ignored.
		if (!is_fly || Data.back_menu) {
			if (level < 17) {
				set_view_bt_play_map (false, level);
				is_fly = true;
	
				current_level_map_goku = level;
				map_gokus [Data.id_player_select].gameObject.SetActive (true);
				// The hero stands at the same offset from the level button as in set_map_goku, and
				// is mirrored to face left when the target lies to its left.
				Vector3 target = map_buttons [level].transform.position - new Vector3 (1f, -0.7f, 0);
				if (target.x < map_gokus [Data.id_player_select].position.x) {
					map_gokus [Data.id_player_select].transform.localScale = new Vector3 (-0.5f, 0.5f, 1f);
				}

				float dis = Vector2.Distance (target, new Vector2 (map_gokus [Data.id_player_select].position.x, map_gokus [Data.id_player_select].position.y));
				// Flight time is distance divided by 2, a speed of 2 world units per second; e.g.
				// 5 units takes 2.5 s.
				float time_fly = dis / 2f;
				map_gokus [Data.id_player_select].DOMove (target, time_fly).OnComplete (() => {
					map_gokus [Data.id_player_select].transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
					set_map_enemies (level);
					set_view_bt_play_map (true, level);
					is_fly = false;
				});

				// The selection is stored at once, before the flight finishes.
				Data.id_level_select = level;
			}
		}
	}

	public void button_in_shop()
	{
		// Unlock state and gold are reloaded from PlayerPrefs before deciding; with too little
		// gold nothing changes.
		Data.id_player_unlock = PlayerPrefs.GetInt (Data.key_id_player_unlock);

		if (Data.id_player_select <= Data.id_player_unlock) {
			Data.Save (ref Data.id_player_select, Data.id_player_select, Data.key_id_player_select);
			set_enable_layer(3);
		} else {
			Data.gold = PlayerPrefs.GetInt (Data.key_gold);

			if (Data.gold >= cost [Data.id_player_select]) {
				frame_cost.gameObject.SetActive (false);
				txt_cost.gameObject.SetActive (false);

				is_change_cost = true;
				current_gold = Data.gold;
				Data.gold -= cost [Data.id_player_select];
				Data.Save (ref Data.gold, Data.gold, Data.key_gold);

				// One twentieth of the price: the step Update uses to count the shown gold down.
				delta = (current_gold - Data.gold) / 20;

				Data.id_player_unlock = Data.id_player_select;
				Data.Save (ref Data.id_player_unlock, Data.id_player_unlock, Data.key_id_player_unlock);

				img_button_shop.sprite = button_shop_sprites [0];
			}
		}
	}

	void set_lucky_button()
	{
		if (!lucky_button.interactable) {
			// Missing keys default to now, so with no spin recorded the next-spin time is not in
			// the future and the button is enabled.
			ulong time_last_spin = ulong.Parse(PlayerPrefs.GetString(Data.key_time_last_spin, System.DateTime.Now.Ticks.ToString()));
			ulong time_next_spin = ulong.Parse(PlayerPrefs.GetString(Data.key_time_next_spin, System.DateTime.Now.Ticks.ToString()));
			ulong ticks_date_now = (ulong)System.DateTime.Now.Ticks;

			if (time_next_spin > ticks_date_now) {

				lucky_button.interactable = false;

				ulong elapsed_ticks = ticks_date_now - time_last_spin;
				// Ticks are 100 ns, so dividing by 10000 gives milliseconds.
				ulong elapsed_ms = elapsed_ticks / 10000;

				ulong wait_ticks = time_next_spin - time_last_spin;
				ulong wait_ms = wait_ticks / 10000;

				float seconds_left = (wait_ms - elapsed_ms) / 1000.0f;

				// Example: 3725 seconds left gives 1 hour, a remainder of 125 seconds, so 2
				// minutes and 5 seconds, shown as "01 : 02 : 05".
				float hours = ((int)seconds_left) / 60 / 60;
				seconds_left = seconds_left - ((int)seconds_left / 60 / 60 * 60 * 60);
				float minutes = ((int)seconds_left) / 60 ;
				float seconds = ((int)seconds_left) % 60;

				time_lucky_left.gameObject.SetActive (true);
				time_lucky_left.text = hours.ToString ("00") + " : " + minutes.ToString("00") + " : " + seconds.ToString("00");
			} else {
				lucky_button.interactable = true;
				time_lucky_left.gameObject.SetActive (false);
			}
		}
	}

	public void mussic_button()
	{
		// Data.music is 0 or 1 and also indexes button_music_sprites.
		if (Data.music == 0) {
			Data.music = 1;
			audioSource.Play ();
		} else {
			Data.music = 0;
			audioSource.Pause ();
		}
		img_button_music.sprite = button_music_sprites [Data.music];
		Data.Save (ref Data.music, Data.music, Data.key_music);
	}

	void set_maps()
	{
		//set maps
		for (int i = 0; i < maps.Length; i++) {
			maps [i].SetActive (false);
		}

		maps [current_id_map].SetActive (true);

		//set button
		for (int i = 0; i < map_buttons.Length; i++) {
			// Levels up to the newest unlocked are clickable; earlier ones get red text and the
			// newest white, while later ones are disabled with their text hidden.
			if (i <= Data.id_level_unlock) {
				map_buttons [i].interactable = true;
				map_txt_levels [i].gameObject.SetActive (true);
				if (i != Data.id_level_unlock) {
					map_txt_levels [i].color = Color.red;
				} else {
					map_txt_levels [i].color = Color.white;
				}
			} else {
				map_buttons [i].interactable = false;
				map_txt_levels [i].gameObject.SetActive (false);
			}
		}

		//set goku

		for(int i=0;i<map_gokus.Length;i++){
			map_gokus[i].gameObject.SetActive(false);
		}
			map_gokus[Data.id_player_select].gameObject.SetActive(true);

	}

	public void button_change_map(int id)
	{
		if (!is_fly) {
			// The map index wraps among maps 0 to 2, so stepping past either end goes to the other
			// end.
			current_id_map += id;
			if (current_id_map < 0) {
				current_id_map = 2;
			} 
			if (current_id_map > 2) {
				current_id_map = 0;
			}

			set_maps ();

			// The hero marker and play button show only if the hero's level lies on the shown map:
			// map 1 holds levels 7 to 13. Passing -1 keeps the play button where it was.
			if (current_id_map * 7 <= current_level_map_goku && current_level_map_goku < (current_id_map + 1) * 7) {
				set_view_bt_play_map (true, -1);
				map_gokus [Data.id_player_select].gameObject.SetActive (true);
			} else {
				set_view_bt_play_map (false, -1);
				map_gokus [Data.id_player_select].gameObject.SetActive (false);
			}
		}
	}

	void set_map_enemies(int id)
	{
		for (int i = 0; i < map_enemies.Length; i++) {
			map_enemies [i].SetActive (false);
		}

		// id indexes map_enemies directly by level.
		map_enemies [id].SetActive (true);
	}

	void set_map_goku(int level)
	{
		current_level_map_goku = level;
		map_gokus [Data.id_player_select].transform.position = map_buttons [level].transform.position - new Vector3 (1f, -0.7f, 0);
	}

	void set_view_bt_play_map(bool is_view, int level)
	{
		// -1 changes only visibility; any other level moves the button just above that level's
		// button.
		if (level != -1)
			play_map_bt.transform.position = map_buttons [level].transform.position + new Vector3 (0f, 0.32f, 0f);
		
		if (is_view) {
			play_map_bt.gameObject.SetActive (true);
			play_map_bt.interactable = true;
		} else {
			play_map_bt.gameObject.SetActive (false);
			play_map_bt.interactable = false;
		}
	}

	public void play_game()
	{
		SceneManager.LoadScene ("main");
	}

	public void home_button()
	{
		// Closing the map first would return to the shop layer while the shop is open, so closing
		// the shop next ends on layer 0.
		set_disable_layer (3);
		set_disable_layer (2);
	}

	public void hero_button()
	{
		set_disable_layer (3);
		set_enable_layer (2);
	}

	void set_clip(AudioClip audioClip)
	{
		if (Data.music == 1) {
			if (clip_play_curent != audioClip) {
				audioSource.clip = audioClip;
				audioSource.Play ();
				clip_play_curent = audioClip;
			}
		} else {
			// With music off, every panel change keeps playback paused.
			audioSource.Pause ();
		}
	}

	public void sound_button()
	{
		SoundManager.PlaySound ("button");
	}

	public void rename_ok_button()
	{
		// Closes the rename panel and reopens the top score panel.
		set_disable_layer (5);
		set_enable_layer (5);
	}

	public void ok_rate()
	{
		// The rated flag is saved before the store page opens.
		Data.Save (ref Data.rated, 1, Data.key_rate);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=goku.puzzleblock.superhero.shadow");
	}
}
