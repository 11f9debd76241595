// Menu scene tests: one per thing a user does on the menu, played as a user would through the scene
// the host builds, then the rules they rest on (wheel sectors, countdown, map marks and pages, shop refusals).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = Utilities.PlayerPrefs;

public class MenuTests
{
	static GameObject find(string name) { return GameObject.Find(name); }

	static string text(string name) { return find(name).GetComponent<Text>().text; }

	/// <summary>A returning player: the stored values, then the menu loaded again.</summary>
	static void returning(params (string key, int value)[] values)
	{
		// The values are stored and flushed before the menu reloads, and one frame lets the
		// scene's start read them.
		foreach (var (key, value) in values) PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Flush();
		SceneManager.LoadScene("menu");
		Engine.Frame();
	}

	/// <summary>What the commands report on standard output (sounds, store page, quit).</summary>
	static string reported(params string[] commands)
	{
		// Console.Out is restored in finally, so even a failing command leaves output going where
		// it went before.
		var before = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { Play.Do(commands); }
		finally { Console.SetOut(before); }
		return w.ToString();
	}

	[Fact]
	public void Start_loads_progress_and_keeps_the_first_name()
	{
		Play.Fresh();
		string name = PlayerPrefs.GetString(Data.key_name);
		// Play.Fresh makes a name of Player plus four digits, and reloading the menu keeps it.
		Assert.Matches("^Player[0-9]{4}$", name);
		returning((Data.key_gold, 700), (Data.key_id_level_unlock, 3));
		Assert.Equal(name, Data.name);
		Assert.NotNull(find("menu_panel"));
		Play.Do("tap hero");
		Assert.Equal("700", text("txt_gold"));
		// With unlock 3 stored, the menu selects level 3 and the hero screen shows the 700 gold.
		Assert.Equal(3, Data.id_level_select);
	}

	[Fact]
	public void Settings_toggle_music_and_keep_it()
	{
		Play.Fresh();
		// From a fresh start, one tap of music stores 1 and shows music_on. After a reload, the
		// menu's own sprite field agrees.
		Assert.Contains("play button", reported("tap setting", "tap music", "tap sound"));
		Assert.Equal(1, PlayerPrefs.GetInt(Data.key_music));
		Assert.Equal("music_on", find("music").GetComponent<Image>().sprite.name);
		Play.Do("tap setting_close");
		Assert.Null(find("setting_panel"));
		returning();
		Assert.Equal("music_on", find("menu_manager").GetComponent<MenuManager>().img_button_music.sprite.name);
		// Tapping setting again closes the panel, and the second toggle has stored 0.
		Play.Do("tap setting", "tap music", "tap setting");
		Assert.Equal(0, PlayerPrefs.GetInt(Data.key_music));
		Assert.Null(find("setting_panel"));
	}

	[Fact]
	public void Shop_fills_stats_buys_and_picks_a_hero()
	{
		Play.Fresh();
		returning((Data.key_gold, 5000));
		Play.Do("tap hero", "tap hero1", "wait 1");
		// Hero1's four stat rows show 2, 3, 2 and 2 active icons, and hero1 costs 2000.
		for (int i = 0; i < 4; i++) {
			int shown = 0;
			foreach (Transform icon in find("stat" + i).transform) if (icon.gameObject.activeSelf) shown++;
			Assert.Equal(new[] { 2, 3, 2, 2 }[i], shown);
		}
		Assert.Equal("2000", text("txt_cost"));
		// Buying stores 3000 gold and unlock 1 at once, while the label counts down: 4500 after
		// 0.5 seconds, 3000 after two more.
		Play.Do("tap buy", "wait 0.5");
		Assert.Equal(3000, PlayerPrefs.GetInt(Data.key_gold));
		Assert.Equal(1, PlayerPrefs.GetInt(Data.key_id_player_unlock));
		Assert.Equal("4500", text("txt_gold"));
		Play.Do("wait 2");
		Assert.Equal("3000", text("txt_gold"));
		Assert.Null(find("txt_cost"));
		// Once hero1 is bought, buy picks hero 1 and the map shows it.
		Play.Do("tap buy");
		Assert.Equal(1, PlayerPrefs.GetInt(Data.key_id_player_select));
		Assert.NotNull(find("map_hero1"));
	}

	[Fact]
	public void Map_flies_to_a_level_and_plays_it()
	{
		Play.Fresh();
		returning((Data.key_id_level_unlock, 2));
		// Tapping level1 hides play_map during the flight. After 2 seconds level index 0 is
		// selected, the hero is at (-4, 0.7) and play_map is at (-3, 0.32), one unit right and
		// 0.38 below.
		Play.Do("tap play", "tap level1");
		Assert.Null(find("play_map"));
		Play.Do("wait 2");
		Assert.Equal(0, Data.id_level_select);
		Assert.Equal(new Vector3(-4, 0.7f, 0), find("map_hero0").transform.position);
		Assert.Equal(new Vector3(-3, 0.32f, 0), find("play_map").transform.position);
		Assert.NotNull(find("map_enemy1"));
		Assert.True(find("portal").GetComponent<Image>().color.a < 1);
		Play.Do("tap map_hero");
		Assert.Null(find("map_panel"));
		// map_hero leaves the map for the shop, and map_home then closes the shop, back to layer
		// 0.
		Play.Do("tap buy", "tap map_home");
		Assert.Null(find("shop_panel"));
		Assert.Equal(0, Data.current_layer);
		Play.Do("tap play", "tap play_map");
		Assert.Equal("main", Engine.CurrentScene);
	}

	[Fact]
	public void Lucky_wheel_rewards_once_then_waits()
	{
		Play.Fresh();
		Play.Do("tap lucky");
		// Opening the wheel the first time stores a spin count of 1 and today's date as
		// dd-MM-yyyy.
		Assert.Equal(1, PlayerPrefs.GetInt(Data.key_delta_time_spin));
		Assert.Equal(DateTime.Now.ToString("dd-MM-yyyy"), PlayerPrefs.GetString(Data.key_time_reset_delta_time_spin));
		// The second spin tap comes after 5 seconds. This run pays 250 gold, stored 2 seconds
		// later as the panel closes, and the lucky button is then off and shows its countdown.
		Play.Do("tap spin", "wait 5", "tap spin");
		Assert.Equal("+250", text("txt_add"));
		Play.Do("wait 2");
		Assert.Equal(250, PlayerPrefs.GetInt(Data.key_gold));
		Assert.Null(find("lucky_panel"));
		Assert.Equal(0, Data.current_layer);
		Assert.Equal("lucky is off", Play.Do("tap lucky"));
		Assert.NotNull(find("time_lucky_left"));
	}

	[Fact]
	public void Next_spin_waits_an_hour_per_spin_of_the_day()
	{
		Play.Fresh();
		// The stored date is yesterday and the count is 3, so opening the wheel resets the count
		// to 1.
		PlayerPrefs.SetString(Data.key_time_reset_delta_time_spin, DateTime.Now.AddDays(-1).ToString("dd-MM-yyyy"));
		returning((Data.key_delta_time_spin, 3));
		Play.Do("tap lucky");
		Assert.Equal(1, PlayerPrefs.GetInt(Data.key_delta_time_spin));
		long wait = long.Parse(PlayerPrefs.GetString(Data.key_time_next_spin)) - long.Parse(PlayerPrefs.GetString(Data.key_time_last_spin));
		// A tick is 100 ns, so 36000000000 is 3600 seconds: one hour for a count of 1, with one
		// second of slack.
		Assert.InRange(wait, 36000000000L, 36010000000L);
	}

	[Fact]
	public void Top_score_and_rename_panels_open_and_close()
	{
		Play.Fresh();
		Play.Do("tap topscore", "tap rename");
		Assert.NotNull(find("rename_panel"));
		Play.Do("tap rename_close");
		Assert.Null(find("rename_panel"));
		// Closing rename keeps layer 5 of the top score panel; only closing that panel returns to
		// 0.
		Assert.Equal(5, Data.current_layer);
		Play.Do("tap rename", "tap rename_ok");
		Assert.NotNull(find("topscore_panel"));
		Assert.Equal(5, Data.current_layer);
		Play.Do("tap topscore_close");
		Assert.Null(find("topscore_panel"));
		Assert.Equal(0, Data.current_layer);
	}

	[Fact]
	public void Rate_keeps_rated_and_opens_the_store()
	{
		Play.Fresh();
		Assert.Contains("open https://play.google.com/store/apps/details?id=", reported("tap rate"));
		Assert.Equal(1, PlayerPrefs.GetInt(Data.key_rate));
	}

	[Fact]
	public void Escape_closes_the_open_layer_then_quits()
	{
		Play.Fresh();
		// Each escape closes only the top layer: first the map opened by buy, then the shop, then
		// settings. With nothing open, escape reports quit.
		Play.Do("tap hero", "tap buy", "escape");
		Assert.Null(find("map_panel"));
		Assert.NotNull(find("shop_panel"));
		Play.Do("escape", "tap setting", "escape");
		Assert.Null(find("shop_panel"));
		Assert.Null(find("setting_panel"));
		Assert.False(Engine.QuitRequested);
		Assert.Contains("quit", reported("escape"));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void Wheel_pays_the_sector_it_stops_at()
	{
		// Sectors from 30 degrees on, 60 each: gold 1000, a level skip, gold 250, a blue bean, gold 500, a red bean.
		string[] keys = { Data.key_gold, Data.key_losse_level, Data.key_gold, Data.key_blue_pean, Data.key_gold, Data.key_red_pean };
		int[] adds = { 1000, 1, 250, 1, 500, 1 };
		for (int s = 0; s < 6; s++) {
			Play.Fresh();
			Play.Do("tap lucky", "tap spin");
			var frame = find("frame").transform;
			var popup = find("lucky_panel").GetComponent<SpinController>().add;
			// Each frame turns the wheel 10..16 degrees on from here, so it stops inside the sector.
			for (int f = 0; f < 200 && !popup.activeSelf; f++) {
				// The rotation is set again every frame, so the wheel's own spin never carries it
				// past the sector. For s = 2 it starts at 167 and stops between 177 and 183,
				// inside 150 to 210.
				frame.rotation = Quaternion.AngleAxis(60 * s + 47, Vector3.forward);
				Engine.Frame();
			}
			Assert.Equal(adds[s], PlayerPrefs.GetInt(keys[s]));
			Assert.Equal("+" + adds[s], text("txt_add"));
		}
	}

	[Fact]
	public void Lucky_button_counts_down_to_the_next_spin()
	{
		Play.Fresh();
		long now = DateTime.Now.Ticks;
		PlayerPrefs.SetString(Data.key_time_last_spin, now.ToString());
		// 37253000000 ticks is 3725.3 seconds, or 1 h 2 min 5.3 s, shown as 01 : 02 : 05.
		PlayerPrefs.SetString(Data.key_time_next_spin, (now + 37253000000L).ToString());
		returning();
		Assert.Equal("01 : 02 : 05", text("time_lucky_left"));
		// 3599.7 seconds shows as 00 : 59 : 59, so part seconds are dropped, not rounded.
		PlayerPrefs.SetString(Data.key_time_next_spin, (now + 35997000000L).ToString());
		returning();
		Assert.Equal("00 : 59 : 59", text("time_lucky_left"));
		Assert.Equal("lucky is off", Play.Do("tap lucky"));
		// With the next spin set to now, a second later the countdown is gone and the button taps.
		PlayerPrefs.SetString(Data.key_time_next_spin, now.ToString());
		Play.Do("wait 1");
		Assert.Null(find("time_lucky_left"));
		Assert.Equal("tapped lucky", Play.Do("tap lucky"));
	}

	[Fact]
	public void Map_marks_levels_and_wraps_its_pages()
	{
		Play.Fresh();
		// With unlock 9 the map opens on map1: level 8 is red, level 10 is white, and level 11 is
		// neither shown nor tappable.
		returning((Data.key_id_level_unlock, 9));
		Play.Do("tap play");
		Assert.NotNull(find("map1"));
		Assert.Equal(Color.red, find("txt_level8").GetComponent<Text>().color);
		Assert.Equal(Color.white, find("txt_level10").GetComponent<Text>().color);
		Assert.Null(find("txt_level11"));
		Assert.Equal("level11 is off", Play.Do("tap level11"));
		// Each pair is (button, page shown). Left from map1 is map0, left again wraps to map2, and
		// right from map2 wraps to map0. Away from map1, the hero and play button are hidden.
		string[] pages = { "map_left", "map0", "map_left", "map2", "map_right", "map0" };
		for (int i = 0; i < pages.Length; i += 2) {
			Play.Do("tap " + pages[i]);
			Assert.NotNull(find(pages[i + 1]));
			Assert.Null(find("map1"));
			Assert.Null(find("map_hero0"));
			Assert.Null(find("play_map"));
		}
		// Right from map0 returns to map1, where the hero and play button show again.
		Play.Do("tap map_right");
		Assert.NotNull(find("map_hero0"));
		Assert.NotNull(find("play_map"));
	}

	[Fact]
	public void Map_opens_after_every_level_is_cleared()
	{
		Play.Fresh();
		// With unlock 17, level 17 is red, the hero stands at (-2, 0.7) and map_enemy17 is shown.
		returning((Data.key_id_level_unlock, 17));
		Play.Do("tap play");
		Assert.Equal(Color.red, find("txt_level17").GetComponent<Text>().color);
		Assert.Equal(new Vector3(-2, 0.7f, 0), find("map_hero0").transform.position);
		Assert.NotNull(find("map_enemy17"));
	}

	[Fact]
	public void Shop_buys_nothing_without_the_gold_or_the_turn()
	{
		Play.Fresh();
		returning((Data.key_gold, 1999));
		// 1999 gold is one short of hero1's 2000, so nothing is spent or unlocked and the cost
		// stays shown.
		Play.Do("tap hero", "tap hero1", "tap buy", "wait 2");
		Assert.Equal(1999, PlayerPrefs.GetInt(Data.key_gold));
		Assert.Equal(0, PlayerPrefs.GetInt(Data.key_id_player_unlock));
		Assert.Equal("1999", text("txt_gold"));
		Assert.NotNull(find("txt_cost"));
		Play.Do("tap hero2");
		// Hero2 shows no buy button while hero1 is not owned, and id_player_select stays 1.
		Assert.Null(find("buy"));
		Assert.Equal(1, Data.id_player_select);
	}
}
