// The "main" scene in its plainest working form: the heroes, enemies, robo and pool prefabs, the sky,
// the HUD and the panels that ManagerController and the scripts it drives read. Placeholder art;
// plain numbers chosen so every main-scene job can be played.
using System.Linq;
using EvmeTo;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class MainScene
{
	/// <summary>
	/// Adds a plain SkeletonAnimation through the shared builder and points it at the given data.
	/// </summary>
	static SkeletonAnimation skel(GameObject go, SkeletonDataAsset d) { return B.skeleton<SkeletonAnimation>(go, d); }

	/// <summary>
	/// Builds an inactive object; when parent is null it stays at the root, because Build.obj only
	/// reparents when a parent is given.
	/// </summary>
	static GameObject hide(string name, GameObject parent) { return B.obj(name, parent, active: false); }

	/// <summary>A bullet with a box collider of w × h, its centre ox along the local x axis.</summary>
	static Bullet bullet(string name, GameObject parent, string tag, int dame, float w, float h, float ox = 0)
	{
		var go = B.obj(name, parent);
		// Build.collider sets the tag before adding the box, so the collider carries the tag from
		// the start.
		var c = B.collider<BoxCollider2D>(go, tag);
		c.size = new Vector2(w, h);
		// The offset slides the box along local x. A kame box of width 20 with offset 10 spans
		// local x 0 to 20, reaching right of its holder; an enemy beam of width 24 with offset -12
		// spans -24 to 0, reaching left.
		c.offset = new Vector2(ox, 0);
		var b = go.AddComponent<Bullet>();
		b.dame = dame;
		return b;
	}

	/// <summary>A flying bullet: right for horozital 1, left for -1.</summary>
	static Bullet flying(string name, GameObject parent, string tag, int dame, float speed, float horozital)
	{
		// Every flying bullet gets the same centred 0.4 by 0.4 box.
		var b = bullet(name, parent, tag, dame, .4f, .4f);
		b.is_fly = true;
		b.speed = speed;
		b.horozital = horozital;
		b.is_small_effect = b.is_nomal = true;
		return b;
	}

	public static void Build()
	{
		var m = B.add<ManagerController>("manager");
		m.audioSource = m.gameObject.AddComponent<AudioSource>();
		m.audioSource.clip = B.clips("music")[0];
		var sound = B.add<SoundManager>("sound_manager");
		sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
		// PlaySound looks clips up by exact name, so the order here does not matter, but each name
		// must match the string callers pass.
		sound.clips = B.clips("button", "click_fight", "anvatpham", "nonho", "noto", "kame2", "skill2", "skilldb",
			"skillquai1", "skillquai2", "skillquai3", "skillquai4", "skillquai5", "ready_fight", "Game_Win", "Game_Lose");
		B.add<AdMobController>("admob");
		// These two roots start inactive, so the templates under them stay inactive in the
		// hierarchy until they are copied out.
		var prefabs = hide("prefabs", null);
		var pooled = hide("pool_prefabs", null);

		// HUD and panels.
		var ui = B.obj("canvas");
		var hud = B.obj("hud", ui);
		B.button("pause", hud, m.pause_button);
		m.gold_txt = B.text("gold_txt", hud);
		m.red_bean_txt = B.text("red_bean_txt", hud);
		m.blue_bean_txt = B.text("blue_bean_txt", hud);
		m.heath_img_current = B.image("heath", hud);
		m.mana_img_current = B.image("mana", hud);
		m.reload_img_cowndown = B.image("reload_cowndown", hud, active: false);
		m.reload_button = B.obj("reload_button", hud);
		m.nomana = B.obj("nomana", hud, .04f, -1.5f, false).transform;
		// Each graphic sits active inside its own hidden holder under the canvas, so it shows once
		// the holder is switched on; its data holds one animation of the given name, one second
		// long.
		SkeletonGraphic graphic(string name, string animation)
		{
			return B.skeleton<SkeletonGraphic>(B.obj(name, hide(name + "_holder", ui)), B.data(1, animation));
		}
		m.fight = graphic("fight", "Failure");
		m.victory = graphic("victory", "victory");
		m.gameover = graphic("gameover", "victory");
		// These two effects sit hidden at the root with a half-second "animation1".
		m.regienSkeletonAnimation = skel(hide("regen", null), B.data(.5f, "animation1"));
		m.remanakeletonAnimation = skel(hide("remana", null), B.data(.5f, "animation1"));

		m.pause = hide("pause_panel", ui);
		B.button("resume", m.pause, m.resum_button);
		B.button("pause_topscore", m.pause, m.top_score_button);
		m.img_button_music = B.button("pause_music", m.pause, m.mussic_button).GetComponent<Image>();
		// The sprites are stored in the order music_off, music_on, so whichever index the manager
		// picks refers to this order.
		m.button_music_sprites = B.sprites("music_off", "music_on");
		B.button("pause_home", m.pause, m.home_button);
		B.button("pause_hero", m.pause, m.hero_button);
		(m.topscore, m.rename) = Panels.top_score(ui, m.close_top_score, m.rename_button, m.ok_rename_button, m.cancel_rename_button);

		// The end panel is both kept on the manager and used as the parent of everything built
		// below it.
		var end = m.end_game = hide("end_panel", ui);
		m.title_win = hide("title_win", end);
		m.title_lose = hide("title_lose", end);
		m.cross = hide("cross", end);
		m.cost_cross = hide("cost_cross", end);
		m.cost_gold = hide("cost_gold", end);
		// The three play buttons start hidden, and the manager keeps their GameObjects rather than
		// the Button components.
		m.btn_play_win = B.button("play_win", end, m.play_win_button, active: false).gameObject;
		m.btn_play_losse = B.button("play_lose", end, m.play_losse_button, active: false).gameObject;
		m.btn_play_cross = B.button("play_cross", end, m.play_cross_button, active: false).gameObject;
		m.txtLevel = B.text("txtLevel", end);
		m.txtGold = B.text("txtGold", end);
		m.txtScore = B.text("txtScore", end);
		m.txtHighScore = B.text("txtHighScore", end);
		m.rate = hide("rate_panel", ui);
		B.button("rate_ok", m.rate, m.ok_rate);
		B.button("rate_cancel", m.rate, m.cancel_rate);

		// Sky tiles (the collider's width tiles them), the moon and the robo.
		m.skies = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Tiles are spaced 20 apart, so sky0, sky1 and sky2 sit at x 0, 20 and 40, matching
			// the 20-wide box.
			m.skies[i] = B.obj("sky" + i, null, 20 * i);
			var c = B.collider<BoxCollider2D>(m.skies[i], "sky");
			c.size = new Vector2(20, 10);
			// The box is switched off, so it takes part in no contact, but its size can still be
			// read.
			c.enabled = false;
		}
		// The moon starts hidden at (9, 2.5).
		m.moon = B.obj("moon", null, 9, 2.5f, false);
		m.robo = hide("robo", null);
		var robo = m.robo.AddComponent<Robo>();
		robo.roboSkeletonAnimation = skel(m.robo, B.data(.5f, "fly", "baydi"));
		B.collider<BoxCollider2D>(m.robo, "robo");
		// The manager and the robo share one shield object.
		m.robo_shield = robo.shield = hide("robo_shield", m.robo);
		robo.hand = hide("hand", m.robo);
		robo.touch = hide("touch", m.robo);

		// Heroes: the player, the kame beam along its local x axis, and its pooled bullet and skill.
		var hero = new SkeletonDataAsset().Add("attack", .5f, ("hit", .25f)).Add("idle", 1).Add("kame", .6f, ("kame", .3f))
			.Add("skill1", .5f, ("skill1", .25f)).Add("skill2", .5f, ("skill2", .25f)).Add("vannoicong", .8f);
		// The three arrays are indexed by the hero number 0 to 8 and filled together in the loop.
		m.player_prefabs = new GameObject[9];
		m.avatars = new GameObject[9];
		m.player_ends = new GameObject[9];
		for (int i = 0; i < 9; i++) {
			var go = m.player_prefabs[i] = B.obj("player" + i, prefabs);
			skel(go, hero);
			B.collider<BoxCollider2D>(go, "player").size = new Vector2(1.2f, 1.6f);
			var p = go.AddComponent<Player>();
			// Stats grow with the hero number: player0 has attack 20 and heath 200, player8 has
			// attack 60 and heath 360.
			p.dame_attack = 20 + 5 * i;
			p.heath = 200 + 20 * i;
			p.mana = 100;
			p.mana_cost_kame = 30;
			p.mana_cost_skill1 = 18;
			p.mana_cost_skill2 = 25;
			p.mana_cost_saiya = 10;
			p.time_saiya = 5;
			p.time_delay_saiya = 10;
			p.mana_reload = 10;
			p.time_reload_mana = 2;
			p.moveSpeed = 4;
			p.number_bullet = 3;
			p.creat_skill_pos_y_target = true;
			// These names must equal the pooled objects made further down, because ObjectPool
			// matches the requested type against prefab names; for example hero 3 asks for
			// "bullet3" and "skill3".
			p.name_bullet = "bullet" + i;
			p.name_skill = "skill" + i;
			// The beam deals 30 + 5 × i damage; hero 0 deals 30.
			var kame = bullet("kame", go, "bullet_people", 30 + 5 * i, 20, 1, 10);
			kame.is_enable = true;
			// The beam is built as a child of the hero and starts hidden.
			kame.gameObject.SetActive(false);
			p.kameSkeletonAnimation = skel(kame.gameObject, B.data(1, "animation"));
			// Shots leave from 0.6 to the right of the hero.
			p.dan_position = B.obj("dan_position", go, .6f).transform;
			p.saiya = hide("saiya", go);
			p.shield = hide("shield", go);
			// The shield box is 2.4 square, twice the hero's 1.2 width.
			B.collider<BoxCollider2D>(p.shield, "shield").size = new Vector2(2.4f, 2.4f);
			// Hero bullets deal 10 + 2 × i damage and fly at speed 15 with horozital 1, to the
			// right.
			flying("bullet" + i, pooled, "bullet_people", 10 + 2 * i, 15, 1);
			var skill = bullet("skill" + i, pooled, "bullet_people", 25 + 5 * i, 1.5f, 1.5f);
			// The skill lives half a second and is not a flying bullet.
			skill.time_live = .5f;
			skill.is_small_effect = true;
			// Each hero gets one hidden avatar on the HUD and one hidden picture on the end panel,
			// at the same index.
			m.avatars[i] = B.image("avatar" + i, hud, active: false).gameObject;
			m.player_ends[i] = B.image("player_end" + i, end, active: false).gameObject;
		}

		// Enemies: odd kinds shoot the homing skill, even kinds the beam (bullet_atk2) aimed at the player.
		var foe = new SkeletonDataAsset().Add("idle", 1).Add("atk", .6f, ("hit", .3f)).Add("atk2", .6f, ("hit", .3f)).Add("die", .5f);
		m.enemy_prefabs = new GameObject[10];
		for (int k = 0; k < 10; k++) {
			var go = m.enemy_prefabs[k] = B.obj("enemy_kind" + k, prefabs);
			skel(go, foe);
			go.AddComponent<Actor>();
			B.collider<BoxCollider2D>(go, "enemy").size = new Vector2(1.2f, 1.6f);
			var e = go.AddComponent<Enemy>();
			// heath grows with the kind: kind 0 has 120, kind 9 has 480.
			e.heath = 120 + 40 * k;
			e.speed = 3;
			e.ratio_skill = 50;
			e.min_time_delay_move = 2;
			e.max_time_delay_move = 4;
			e.min_time_delay_attack = 2;
			e.max_time_delay_attack = 3;
			// For kind 3, skill_fly is true and is_rotation false; for kind 4 it is the other way
			// round.
			e.skill_fly = k % 2 == 1;
			e.is_rotation = !e.skill_fly;
			e.number_bullet = 3;
			e.name_bullet = "enemy_bullet" + k;
			e.skill_name = "enemy_skill" + k;
			// Enemy shots leave from 0.6 to the left, the mirror of the hero's 0.6 to the right.
			e.bullet_position = B.obj("bullet_position", go, -.6f).transform;
			e.skill_position = B.obj("skill_position", go, -.6f).transform;
			// A 24-wide box with offset -12 covers local x -24 to 0, to the enemy's left.
			var beam = bullet("bullet_atk2", go, "bullet_enemy", 30 + 2 * k, 24, 2, -12);
			beam.is_enable = true;
			beam.gameObject.SetActive(false);
			e.bullet_atk2 = skel(beam.gameObject, B.data(.5f, "animation"));
			e.blood = B.obj("blood", go, 0, 1);
			e.hand = hide("hand", go);
			e.touch = hide("touch", go);
			// Enemy bullets fly left (horozital -1) at speed 6, slower than the hero's 15.
			flying("enemy_bullet" + k, pooled, "bullet_enemy", 10 + 2 * k, 6, -1);
			var homing = flying("enemy_skill" + k, pooled, "bullet_enemy", 20 + 2 * k, 8, -1);
			homing.is_fly_player = true;
			// flying turns both flags on, so the homing shot has to clear them again after the
			// call.
			homing.is_small_effect = homing.is_nomal = false;
		}

		// The rest of the pool: items, hit effects, crit, floating numbers and clouds.
		string[] items = { "item_shield", "item_bean_blue", "item_bean_red", "item_coin" }, tags = { "shield", "blue_bean", "red_bean", "coin" };
		// Items and tags are paired by index, e.g. item_coin gets the tag coin; item_shield shares
		// the shield tag used by the hero's shield box.
		for (int i = 0; i < 4; i++) {
			var go = B.obj(items[i], pooled);
			B.collider<CircleCollider2D>(go, tags[i]);
			go.AddComponent<Item>().item_skeletonAnimation = skel(go, B.data(.5f, "bubble", "bubble_vo"));
		}
		foreach (var name in new[] { "no_small_effect", "no_kame_effect", "no_big_effect" }) {
			var effect = B.add<Effect>(name, pooled);
			// animation_name must equal the single animation name in the effect's data.
			effect.skeletonAnimation = skel(effect.gameObject, B.data(.3f, "animation"));
			effect.animation_name = "animation";
		}
		var crit = B.add<Crit>("crit", pooled);
		crit.skeletonAnimation = skel(crit.gameObject, B.data(.5f, "animation"));
		B.add<Txt>("txt", pooled).gameObject.AddComponent<LabelGui>();
		// The three clouds are named may1 to may3.
		for (int i = 1; i <= 3; i++) B.add<Clound>("may" + i, pooled);
		// The list holds only the direct children of pool_prefabs as they stand here, so anything
		// meant to be pooled has to be added above this line; Cast is needed because a Transform
		// enumerates its children without a type.
		B.add<ObjectPool>("pool").objectPrefabs = pooled.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
	}
}
