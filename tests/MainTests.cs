// The main scene played as a user would, then the rules it rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EvmeTo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = Utilities.PlayerPrefs;

/// <summary>
/// Each test loads the main scene through Level, then drives it with Play.Do commands. It reads the
/// host's objects by name and what the game writes to the console.
/// </summary>
public class MainTests
{
	/// <summary>
	/// Level redirects console output into this writer, and Said reads and empties it. It is
	/// static, so all tests of the class share it; xUnit runs them one after another.
	/// </summary>
	static StringWriter said;

	/// <summary>A fresh game (seeded) with these stored values, on the level and hero chosen, in the main scene.</summary>
	static void Level(int level = 0, int seed = 1, int hero = 0, params (string key, int value)[] stored)
	{
		// Each level gets a new writer, so Said never returns output from an earlier test.
		Console.SetOut(said = new StringWriter());
		Play.Fresh(seed);
		// The order matters: the fresh game comes first, then the stored values and Flush, then
		// the selections and the seed, and only then the scene load. That way the scene starts
		// with all of them in place.
		foreach (var (key, value) in stored) PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Flush();
		Data.id_level_select = level;
		Data.id_player_select = hero;
		// This uses the same seed as Play.Fresh, so a given seed replays the same engine draws.
		// Robo_drops_an_item and the shield test rely on this to get a robo.
		UnityEngine.Random.InitState(seed);
		SceneManager.LoadScene("main");
		Engine.Frame();
	}

	/// <summary>What the game reported (sounds, ads, scene loads, urls) since the last call.</summary>
	static string Said()
	{
		var s = said.ToString();
		said.GetStringBuilder().Clear();
		return s;
	}

	static GameObject Find(string name) { return Host.find(name); }
	static Vector3 At(string name) { return Find(name).transform.position; }
	static float Fill(string name) { return Find(name).GetComponent<Image>().fillAmount; }
	static string Text(string name) { return Find(name).GetComponent<Text>().text; }
	static bool Shown(string label) { return Engine.Roots.Any(r => r.activeSelf && r.GetComponent<LabelGui>()?.text == label); }
	static Enemy Enemy() { return Find("enemy0").GetComponent<Enemy>(); }
	static int Stored(string key) { return PlayerPrefs.GetInt(key); }

	static void Until(Func<bool> done, float seconds = 60)
	{
		// A second counts as 30 frames, so the default 60 allows at most 1800 frames. The loop
		// stops as soon as done is true, and the Assert fails the test if the limit ran out first.
		for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Frame();
		Assert.True(done());
	}

	[Fact]
	public void Level_start()
	{
		Level(3, 1, 2);
		Assert.NotNull(Find("avatar2"));
		// Level 3, seed 1, hero 2 loads hero 2's avatar and prefab. The hero starts at x -7.5, and
		// the two enemies stand at y 2 and -2.
		Assert.Equal(-7.5f, At("player2(Clone)").x);
		Assert.Equal(new[] { 2f, -2f }, new[] { At("enemy0").y, At("enemy1").y });
		Play.Do("wait 1");
		Assert.NotNull(Find("fight"));
		// One second in, the fight sign is up and game_state is still 0. At two seconds the sign
		// is gone and game_state is 1.
		Assert.Equal(0, Data.game_state);
		Play.Do("wait 1");
		Assert.Null(Find("fight"));
		Assert.Equal(1, Data.game_state);
		// The last argument of Assert.Equal is the number of decimal places compared. By now the
		// hero has walked in from -7.5 to -5.5.
		Assert.Equal(-5.5f, At("player2(Clone)").x, 1);
		Assert.Equal(5.53f, At("enemy0").x, 1);
		Until(() => Find("robo") != null, 10);
		float x = At("robo").x;
		Play.Do("wait 1");
		// The robo moves 2 units left in one second.
		Assert.Equal(x - 2, At("robo").x, 1);
		Assert.True(At("sky0").x > At("sky2").x);
		Assert.NotNull(Find("moon"));
		Assert.Contains(Engine.Roots, r => r.name.StartsWith("may") && r.activeSelf);
	}

	[Fact]
	public void Move()
	{
		Level();
		Play.Do("wait 2", "stick 1 0 1");
		// The expected x is 4 units a second over 29 of the 30 frames: -5.5 + 3.87 = -1.63.
		Assert.Equal(-5.5f + 4 * 29 / 30f, At("player0(Clone)").x, 1);
		Play.Do("stick -1 1 3");
		// Three seconds up and left end at the corner (-6.4, 3.6) with z -0.5, so the hero is held
		// at those bounds.
		Assert.Equal(new Vector3(-6.4f, 3.6f, -.5f), At("player0(Clone)"));
		Play.Do("stick 1 -1 4");
		// Moving down stops at y -3.6, and moving right stops 0.4 to 0.6 short of enemy0.
		Assert.Equal(-3.6f, At("player0(Clone)").y);
		Assert.InRange(At("enemy0").x - At("player0(Clone)").x, .4f, .6f);
	}

	[Fact]
	public void Melee()
	{
		Level();
		Play.Do("wait 2");
		Assert.NotNull(Find("hand"));
		Play.Do("touch enemy0", "wait 0.3");
		float dame = Enemy().heath - Enemy().current_heath;
		// A melee hit takes 20, or 30 when the crit effect shows. The score and the -N label use
		// the same number, and the blood bar's x scale is the health fraction.
		Assert.Equal(Find("crit") == null ? 20 : 30, dame);
		Assert.True(Shown("-" + dame));
		Assert.Equal(dame, Data.score);
		Assert.Equal(Enemy().current_heath / Enemy().heath, Find("blood").transform.localScale.x);
		Assert.Null(Find("hand"));
		Assert.Equal(1, Stored(Data.key_first_touch_enemy));
		// To strike, the hero jumps to 0.5 left of enemy0, and it is back at -5.5 0.3 seconds
		// later.
		Assert.Equal(At("enemy0").x - .5f, At("player0(Clone)").x, 1);
		Play.Do("wait 0.3");
		Assert.Equal(-5.5f, At("player0(Clone)").x, 1);
		float heath = Enemy().current_heath;
		// From -5.5 the attack button does no damage; after 4 seconds of moving right it lands.
		Play.Do("press attack", "wait 0.5");
		Assert.Equal(heath, Enemy().current_heath);
		Play.Do("stick 1 0 4", "press attack", "wait 0.5");
		Assert.True(Enemy().current_heath < heath);
	}

	[Fact]
	public void Skills()
	{
		Level();
		Play.Do("wait 2", "press skill1");
		// skill1 takes 0.23 of the mana bar at once. Its bullet appears 0.3 seconds later and hits
		// within 1.5 more.
		Assert.Equal(.77f, Fill("mana"), 3);
		Play.Do("wait 0.3");
		Assert.NotNull(Find("bullet0"));
		Play.Do("wait 1.5");
		Assert.True(Enemy().current_heath < Enemy().heath);
		float h = Enemy().current_heath, before = Fill("mana");
		Play.Do("press kame");
		// kame takes 0.38 of the bar, slows time to 0.2 while shown, and deals at least 30. It is
		// gone within 5 seconds.
		Assert.Equal(before - .38f, Fill("mana"), 3);
		Play.Do("wait 0.4");
		Assert.NotNull(Find("kame"));
		Assert.Equal(.2f, Time.timeScale);
		Assert.True(Enemy().current_heath <= h - 30);
		Play.Do("wait 5");
		Assert.Null(Find("kame"));
		before = Fill("mana");
		Play.Do("press skill2");
		Assert.Equal(before - .32f, Fill("mana"), 3);
		Play.Do("wait 0.3");
		Assert.Equal(At("enemy0").x, At("skill0").x);
		Assert.Equal(At("enemy0").y, At("skill0").y);
		Play.Do("wait 1", "press skill2");
		Assert.NotNull(Find("nomana"));
	}

	[Fact]
	public void Saiya()
	{
		Level();
		Play.Do("wait 2", "press reload");
		// reload costs 0.13. A second later saiya is on, mana is back to 1 and the reload button
		// is hidden.
		Assert.Equal(.87f, Fill("mana"), 3);
		Play.Do("wait 1");
		Assert.True(Data.saiya);
		Assert.NotNull(Find("saiya"));
		Assert.Equal(1, Fill("mana"));
		Assert.Null(Find("reload_button"));
		Play.Do("wait 3");
		// Three seconds into saiya the cooldown fill is about 0.3. Saiya ends two seconds later,
		// and the reload button replaces the cooldown five seconds after that.
		Assert.InRange(Fill("reload_cowndown"), .25f, .35f);
		Play.Do("wait 2");
		Assert.False(Data.saiya);
		Assert.Null(Find("saiya"));
		Play.Do("wait 5");
		Assert.NotNull(Find("reload_button"));
		Assert.Null(Find("reload_cowndown"));
	}

	[Fact]
	public void Mana_comes_back()
	{
		Level();
		Play.Do("wait 2", "press skill1");
		Assert.Equal(.77f, Fill("mana"), 3);
		Play.Do("wait 2.1");
		// Mana climbs from 0.77 to 0.85 in 2.1 seconds and reaches 1 after 4.1 more.
		Assert.Equal(.85f, Fill("mana"), 3);
		Play.Do("wait 4.1");
		Assert.Equal(1, Fill("mana"));
	}

	[Fact]
	public void Beans()
	{
		// One blue and one red bean are stored before the level starts.
		Level(0, 1, 0, (Data.key_blue_pean, 1), (Data.key_red_pean, 1));
		Assert.Equal("1", Text("blue_bean_txt"));
		Play.Do("wait 2", "press skill1", "wait 1", "press skill2", "wait 0.5");
		// 1 - 0.23 - 0.32 = 0.45, so no mana has come back yet. A blue bean then adds 0.5 to reach
		// 0.95 and stores 0 beans.
		Assert.Equal(.45f, Fill("mana"), 3);
		Play.Do("press blue");
		Assert.Equal(.95f, Fill("mana"), 3);
		Assert.NotNull(Find("remana"));
		Assert.Equal("0", Text("blue_bean_txt"));
		Assert.Equal(0, Stored(Data.key_blue_pean));
		// The test waits until enemies bring health below half; a red bean then adds 0.5.
		Until(() => Fill("heath") < .5f);
		float heath = Fill("heath");
		Play.Do("press red");
		Assert.Equal(heath + .5f, Fill("heath"), 3);
		Assert.Equal(0, Stored(Data.key_red_pean));
		heath = Fill("heath");
		// With no beans left, both buttons change nothing.
		Play.Do("press red", "press blue");
		Assert.Equal(heath, Fill("heath"));
		Assert.Equal("0", Text("red_bean_txt"));
	}

	[Fact]
	public void Enemies_attack()
	{
		// On level 1, within 12 seconds enemy0 moves, the skillquai and skill2 sounds play, and
		// the hero loses health.
		Level(1);
		Play.Do("wait 2");
		var start = At("enemy0");
		Said();
		Play.Do("wait 12");
		Assert.NotEqual(start, At("enemy0"));
		string said = Said();
		Assert.Contains("play skillquai", said);
		Assert.Contains("play skill2", said);
		Assert.True(Fill("heath") < 1);
	}

	[Fact]
	public void Robo_drops_an_item()
	{
		// With seed 12 a robo passes x 4. Touching it drops robo_shield, stores
		// key_first_touch_robo and, a second later, stores 100 to 199 gold.
		Level(0, 12);
		Play.Do("wait 2");
		Until(() => Find("robo") != null && At("robo").x < 4);
		Assert.NotNull(Find("hand"));
		Play.Do("touch robo", "wait 0.3");
		Assert.NotNull(Find("robo_shield"));
		Assert.Equal(1, Stored(Data.key_first_touch_robo));
		Play.Do("wait 1");
		Assert.InRange(Stored(Data.key_gold), 100, 199);
		Play.Do("wait 1.5");
		// The gold label catches up 1.5 seconds after the gold is stored, and the item is gone 0.5
		// seconds after that.
		Assert.Equal(Stored(Data.key_gold).ToString(), Text("gold_txt"));
		Play.Do("wait 0.5");
		Assert.Null(Find("robo_shield"));
	}

	[Fact]
	public void Pooled_crits_effects_and_items_keep_one_completion_handler()
	{
		Level();
		Play.Do("wait 2");
		// Complete is read by reflection as the private field behind the Spine event, so its
		// handlers can be counted.
		var complete = typeof(Spine.AnimationState).GetField("Complete", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (var type in new[] { "crit", "no_small_effect", "item_coin" }) {
			GameObject o = null;
			// Each round takes the object from the pool and waits until it goes inactive. A
			// handler added per reuse would leave more than one on the last object's Complete.
			for (int i = 0; i < 3; i++) {
				o = ObjectPool.instance.GetObjectForType(type, false, true);
				o.transform.position = At("player0(Clone)");
				Until(() => !o.activeSelf, 5);
			}
			var state = o.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState;
			Assert.Single(((Delegate)complete.GetValue(state)).GetInvocationList());
		}
	}

	[Fact]
	public void Pause()
	{
		Level();
		Play.Do("wait 2", "tap pause");
		// Pausing shows the banner and sets game_state 2, and the top score panel and rename work
		// from the pause screen.
		Assert.Contains("banner shown", Said());
		Assert.Equal(2, Data.game_state);
		Play.Do("wait 1", "tap pause_topscore", "tap rename", "type name_input Kim", "tap rename_ok");
		Assert.NotNull(Find("topscore_panel"));
		Assert.Null(Find("rename_panel"));
		// Escape first closes only the top score panel. The music button then stores 1 and shows
		// music_on.
		Play.Do("escape", "tap pause_music");
		Assert.Null(Find("topscore_panel"));
		Assert.Equal(1, Stored(Data.key_music));
		Assert.Equal("music_on", Find("pause_music").GetComponent<Image>().sprite.name);
		Said();
		Play.Do("escape");
		// The next escape resumes play: the banner is hidden, game_state is 1 and the pause panel
		// is closed.
		Assert.Contains("banner hidden", Said());
		Assert.Equal(1, Data.game_state);
		Assert.Null(Find("pause_panel"));
		Play.Do("escape", "tap pause_hero");
		Assert.Equal("menu", Engine.CurrentScene);
		Assert.Equal(2, Data.current_layer);
	}

	[Fact]
	public void Win()
	{
		Level(0, 1, 0, (Data.key_gold, 50));
		// count_play is 6 before the fight, and the win then reports an interstitial.
		Data.count_play = 6;
		Play.Do("wait 2");
		// The hero touches enemy0 every 0.6 seconds until it is gone, for at most 20 rounds.
		for (int i = 0; i < 20 && Find("enemy0") != null; i++) Play.Do("touch enemy0", "wait 0.6");
		Play.Do("wait 2");
		string said = Said();
		Assert.Contains("interstitial shown", said);
		Assert.Contains("play Game_Win", said);
		Assert.NotNull(Find("title_win"));
		Assert.NotNull(Find("player_end0"));
		// Level index 0 shows as 01. The 50 stored gold plus the win gives 350, shown and stored,
		// and the score becomes the stored high score.
		Assert.Equal("01", Text("txtLevel"));
		Assert.Equal("350", Text("txtGold"));
		Assert.Equal(350, Stored(Data.key_gold));
		Assert.Equal(Data.score.ToString(), Text("txtHighScore"));
		Assert.Equal(Data.score, Stored(Data.key_high_score));
		// A win on level 0 stores unlock 1 and opens the rate panel. rate_ok opens an https url
		// and stores key_rate 1.
		Assert.Equal(1, Stored(Data.key_id_level_unlock));
		Assert.NotNull(Find("rate_panel"));
		Play.Do("tap rate_ok");
		Assert.Contains("open https://", Said());
		Assert.Equal(1, Stored(Data.key_rate));
		Play.Do("tap play_win");
		Assert.Equal("menu", Engine.CurrentScene);
		Assert.True(Data.back_menu);
	}

	[Fact]
	public void Lose()
	{
		// Level 2 starts with one skip stored and unlock 2, and the test waits for game_state 4.
		Level(2, 1, 0, (Data.key_losse_level, 1));
		Data.id_level_unlock = 2;
		Until(() => Data.game_state == 4);
		Play.Do("wait 2");
		Assert.Contains("play Game_Lose", Said());
		Assert.NotNull(Find("title_lose"));
		Assert.NotNull(Find("cost_cross"));
		// After the loss the stored unlock is 1. play_cross spends the skip, storing 0 skips and
		// unlock 2, and goes to the menu.
		Assert.Equal(1, Stored(Data.key_id_level_unlock));
		Play.Do("tap play_cross");
		Assert.Equal(0, Stored(Data.key_losse_level));
		Assert.Equal(2, Stored(Data.key_id_level_unlock));
		Assert.Equal("menu", Engine.CurrentScene);
	}

	[Fact]
	public void Level_unlock_rises_from_the_lower_of_choice_and_unlock_and_falls_from_the_choice()
	{
		// Each row is (level, unlock, win, next). Level 4 with unlock 2 wins to 3, one above the
		// lower value. Level 0 with unlock 5 keeps 5, and a loss on level 0 with unlock 0 leaves
		// 0.
		foreach (var (level, unlock, win, next) in new[] { (4, 2, true, 3), (0, 5, true, 5), (0, 0, false, 0) }) {
			Level(level);
			Data.id_level_unlock = unlock;
			Play.Do("wait 2");
			// Only the winning rows call set_heath(1000) on every enemy; the losing row runs until
			// the end panel shows.
			if (win) ManagerController.instance.enemies.ForEach(e => e.GetComponent<Enemy>().set_heath(1000));
			Until(() => Find("end_panel") != null);
			Assert.Equal(next, Data.id_level_unlock);
		}
	}

	[Fact]
	public void Paying_for_a_skip_with_too_little_gold_leaves_0()
	{
		Level(1, 1, 0, (Data.key_gold, 1500));
		Data.id_level_unlock = 1;
		Until(() => Find("play_cross") != null);
		Assert.NotNull(Find("cost_gold"));
		// The tap reports the button as off, so onClick is invoked directly. With 1500 gold that
		// leaves 0 stored gold and the unlock at 1.
		Assert.Equal("play_cross is off", Play.Do("tap play_cross"));
		Find("play_cross").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(0, Stored(Data.key_gold));
		Assert.Equal(1, Data.id_level_unlock);
	}

	[Fact]
	public void Saiya_and_critical_hits_add_half()
	{
		Level(16, 4);
		// Saiya is on before skill1, so every bullet hit includes the saiya half.
		Play.Do("wait 2", "press reload", "wait 1", "press skill1");
		var seen = new HashSet<float>();
		// Damage is read each frame for 60 frames, so every bullet hit is seen on its own.
		for (int f = 0; f < 60; f++) {
			float h = Enemy().current_heath;
			Engine.Frame();
			if (Enemy().current_heath < h) seen.Add(h - Enemy().current_heath);
		}
		// Bullets: 10, plus half of 10 for saiya and half of 10 again for a critical hit.
		Assert.Equal(new HashSet<float> { 15, 20 }, seen);
		seen.Clear();
		for (int i = 0; i < 4; i++) {
			float h = Enemy().current_heath;
			// There are four touches, each taking 0.3 seconds to land and 0.3 more to return, and
			// every loss must also show as its -N label.
			Play.Do("touch enemy0", "wait 0.3");
			seen.Add(h - Enemy().current_heath);
			Assert.True(Shown("-" + (h - Enemy().current_heath)));
			Play.Do("wait 0.3");
		}
		// Melee: 20 raised by half for saiya to 30, and a critical hit adds half of that.
		Assert.Equal(new HashSet<float> { 30, 45 }, seen);
	}

	[Fact]
	public void Mana_costs_are_a_quarter_more_rounded_up()
	{
		foreach (var (button, cost) in new[] { ("kame", 38), ("skill1", 23), ("skill2", 32), ("reload", 13) }) {
			Level();
			// Each button gets a fresh level, so every press starts from full mana: kame's 38
			// leaves 0.62.
			Play.Do("wait 2", "press " + button);
			Assert.Equal(1 - cost / 100f, Fill("mana"), 3);
		}
	}

	[Fact]
	public void A_shield_blocks_enemy_hits_for_10_seconds()
	{
		Level(0, 5);
		Play.Do("wait 2");
		Until(() => Find("robo") != null && At("robo").x < 4);
		// With seed 5 a robo comes, and touching it gives the shield.
		Play.Do("touch robo", "wait 1");
		Assert.NotNull(Find("shield"));
		float heath = Fill("heath");
		Said();
		Play.Do("wait 8.5");
		// Over 8.5 seconds the nonho or noto sound plays, yet health is unchanged. By about 10.5
		// seconds after the touch the shield is gone and is_shield is false.
		Assert.Matches("play no(nho|to)", Said());
		Assert.Equal(heath, Fill("heath"));
		Play.Do("wait 1");
		Assert.Null(Find("shield"));
		Assert.False(ManagerController.instance.is_shield);
	}

	[Fact]
	public void The_end_waits_for_the_slow_motion_to_end()
	{
		Level();
		Play.Do("wait 2");
		// Melee continues until enemy0 has 30 health or less, so the kame finishes it.
		for (int i = 0; i < 20 && Enemy().current_heath > 30; i++) Play.Do("touch enemy0", "wait 0.6");
		Play.Do("press kame");
		Until(() => Data.game_state == 3);
		// game_state 3 comes while time still runs at 0.2. victory shows only 0.1 seconds after
		// the time scale is back to 1.
		Assert.Equal(.2f, Time.timeScale);
		Play.Do("wait 2");
		Assert.Null(Find("victory"));
		Until(() => Time.timeScale == 1);
		Play.Do("wait 0.1");
		Assert.NotNull(Find("victory"));
	}
}
