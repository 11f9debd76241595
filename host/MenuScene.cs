// The "menu" scene in its plainest working form: MenuManager and its panels (menu, setting, shop,
// map, lucky wheel, top score, rename), the sound manager and the ads controller, blank placeholder
// art, each button wired to the handler that the scripts offer.
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class MenuScene
{
	public static void Build()
	{
		// The manager is built first so that the handlers wired below can point at it.
		var m = B.add<MenuManager>("menu_manager");
		m.audioSource = m.gameObject.AddComponent<AudioSource>();
		// Index 0 is the menu music and index 1 the map music; playback starts on index 0.
		m.menu_clip = B.clips("menu_music", "map_music");
		m.audioSource.clip = m.menu_clip[0];
		var sound = B.add<SoundManager>("sound_manager");
		// This scene's sound manager holds only the button clip.
		sound.clips = B.clips("button");
		sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
		B.add<AdMobController>("admob");
		var ui = B.obj("canvas");

		// menu: play, hero, setting, lucky, topscore open their layers; rate
		var menu = m.menu = B.obj("menu_panel", ui);
		// Names and layers are paired by index: play opens 3, hero 2, setting 1, lucky 4 and
		// topscore 5. The buttons sit at x -2 to 2, at y -2.
		string[] names = { "play", "hero", "setting", "lucky", "topscore" };
		int[] layers = { 3, 2, 1, 4, 5 };
		for (int i = 0; i < names.Length; i++) {
			// The layer is copied into a fresh local, so each lambda keeps its own value;
			// capturing i would give every button the value the loop ends with.
			int layer = layers[i];
			var b = B.button(names[i], menu, () => m.set_enable_layer(layer), i - 2, -2);
			// The lucky button has to be found here, because the countdown text below is attached
			// to it.
			if (layer == 4) m.lucky_button = b;
		}
		m.time_lucky_left = B.text("time_lucky_left", m.lucky_button.gameObject, "", 0, -0.5f);
		B.button("rate", menu, m.ok_rate, 3, -2);

		var setting = m.setting = B.obj("setting_panel", ui, active: false);
		m.img_button_music = B.button("music", setting, m.mussic_button).GetComponent<Image>();
		m.button_music_sprites = B.sprites("music_off", "music_on");
		B.button("sound", setting, m.sound_button, 1);
		// Closes layer 1, the same one the setting button opens.
		B.button("setting_close", setting, () => m.set_disable_layer(1), 2, 1);

		// shop: 9 heroes (button and skeleton), 4 stat bars of 9 icons, buy or pick
		var shop = m.shop = B.obj("shop_panel", ui, active: false);
		var data = B.data(1, "attack", "idle", "kame", "skill1", "skill2");
		m.image_buttons = new Image[9];
		m.skeletonDataAssets_character_slecteds = new SkeletonGraphic[9];
		for (int i = 0; i < 9; i++) {
			// The same per-iteration copy, so each hero button selects its own id.
			int id = i;
			// The nine hero buttons sit at x -4 to 4.
			m.image_buttons[i] = B.button("hero" + i, shop, () => m.select_character(id), i - 4, -2).GetComponent<Image>();
			m.skeletonDataAssets_character_slecteds[i] = B.skeleton<SkeletonGraphic>(B.obj("character" + i, shop, -2, 0, false), data);
		}
		m.inforControllers = new InforController[4];
		for (int i = 0; i < 4; i++) {
			// The four bars sit at y 2, 1, 0 and -1, each with nine icons 0.3 apart.
			m.inforControllers[i] = B.add<InforController>("stat" + i, shop, 1, 2 - i);
			for (int j = 0; j < 9; j++) B.image("icon" + j, m.inforControllers[i].gameObject, j * 0.3f);
		}
		m.img_button_shop = B.button("buy", shop, m.button_in_shop, 2, -1).GetComponent<Image>();
		// The two sprites are stored in the order pick, buy.
		m.button_shop_sprites = B.sprites("pick", "buy");
		m.frame_cost = B.image("frame_cost", shop, 2, -1.5f);
		m.txt_cost = B.text("txt_cost", shop, "", 2, -1.5f);
		m.txt_gold = B.text("txt_gold", shop, "", 2, 3);
		// Closes layer 2, the one the hero button opens.
		B.button("shop_close", shop, () => m.set_disable_layer(2), 4, 3);

		// map: 3 pages of 7 levels (button, number, enemy), the heroes, arrows, play, home, hero
		var map = m.map = B.obj("map_panel", ui, active: false);
		m.maps = new GameObject[3];
		for (int i = 0; i < 3; i++) m.maps[i] = B.obj("map" + i, map);
		m.map_buttons = new Button[17];
		m.map_txt_levels = new Text[17];
		m.map_enemies = new GameObject[17];
		// Levels are split seven to a page: the page is i / 7, x is i % 7 - 3 and y alternates
		// between 0 and 1. For i = 9 the button is "level10" on page 1 at (-1, 1) and calls
		// select_level(9), so names count from 1 and handler indices from 0.
		for (int i = 0; i < 17; i++) {
			int level = i;
			float x = i % 7 - 3, y = i % 2;
			var page = m.maps[i / 7];
			m.map_buttons[i] = B.button("level" + (i + 1), page, () => m.select_level(level), x, y);
			m.map_txt_levels[i] = B.text("txt_level" + (i + 1), m.map_buttons[i].gameObject, (i + 1).ToString());
			m.map_enemies[i] = B.image("map_enemy" + (i + 1), page, x + 0.5f, y + 0.5f).gameObject;
		}
		m.map_gokus = new Transform[9];
		// The nine hero markers are all built at the map's origin.
		for (int i = 0; i < 9; i++) m.map_gokus[i] = B.image("map_hero" + i, map).transform;
		m.play_map_bt = B.button("play_map", map, m.play_game);
		// The arrows step the map by -1 and +1.
		B.button("map_left", map, () => m.button_change_map(-1), -4);
		B.button("map_right", map, () => m.button_change_map(1), 4);
		B.button("map_home", map, m.home_button, -4, 3);
		B.button("map_hero", map, m.hero_button, 4, 3);
		var portal = B.image("portal", map, 3, 2);
		// PrePotal is handed the Image that sits on its own object.
		portal.gameObject.AddComponent<PrePotal>().image = portal;

		// lucky wheel: the turning frame, spin, and the reward popup
		var lucky = m.lucky = B.obj("lucky_panel", ui, active: false);
		var wheel = lucky.AddComponent<SpinController>();
		wheel.frame = B.add<RectTransform>("frame", lucky);
		// The reward popup starts hidden at y -5, under the wheel.
		wheel.add = B.obj("add", lucky, 0, -5, false);
		wheel.img_add = B.image("img_add", wheel.add);
		wheel.txt_add = B.text("txt_add", wheel.add);
		// The four prizes are stored in the order red_bean, gold, level_skip, blue_bean.
		wheel.imgs = B.sprites("red_bean", "gold", "level_skip", "blue_bean");
		B.button("spin", lucky, wheel.spin, 0, -3);

		(m.topscore, m.rename) = Panels.top_score(ui, () => m.set_disable_layer(5), () => m.set_enable_layer(6), () => { m.set_disable_layer(6); m.rename_ok_button(); }, () => m.set_disable_layer(6));
	}
}
