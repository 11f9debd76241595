/*
 * Holds the game's progress and session state in static fields that any script can read and change
 * directly. Init copies each stored integer, looked up by its key field, into the matching field.
 * The two Save overloads are how a value gets written: each sets the field and stores the value
 * under its key in one call. Fields that Init does not read, such as score, game_state and name,
 * keep whatever value they already hold.
 */
using PlayerPrefs = Utilities.PlayerPrefs;

/// <summary>
/// The game's shared state, with the stored progress loaded by Init and kept by Save.
/// game_state: 0 intro, 1 playing, 2 paused, 3 won, 4 lost.
/// </summary>
public static class Data {
	public static int score, game_state;
	public static bool saiya, back_menu;
	public static int gold, red_pean, blue_pean, losse_level, high_score, music, rated;
	public static string name = "";
	public static int current_layer, count_play;
	public static int id_level_select, id_level_unlock, id_player_select, id_player_unlock;
	public static int touch_first_enemy, touch_first_robo, delta_time_spin;
	/// <summary>
	/// The gold cost stored here is 2000.
	/// </summary>
	public static int cost_gold_save_level = 2000;

	public static string key_gold = "gold", key_red_pean = "red_pean", key_blue_pean = "blue_pean";
	public static string key_losse_level = "losse_level", key_high_score = "high_score";
	public static string key_music = "music", key_rate = "rate", key_name = "name";
	public static string key_id_level_unlock = "id_level_unlock", key_id_player_unlock = "id_player_unlock";
	public static string key_id_player_select = "id_player_select";
	public static string key_first_touch_enemy = "first_touch_enemy", key_first_touch_robo = "first_touch_robo";
	public static string key_delta_time_spin = "delta_time_spin", key_time_last_spin = "time_last_spin";
	public static string key_time_next_spin = "time_next_spin", key_time_reset_delta_time_spin = "time_reset_delta_time_spin";

	/// <summary>
	/// Only the integer fields named below are reloaded; calling Init again overwrites them with
	/// the stored values and drops any change that was not saved.
	/// </summary>
	public static void Init() {
		gold = PlayerPrefs.GetInt(key_gold);
		red_pean = PlayerPrefs.GetInt(key_red_pean);
		blue_pean = PlayerPrefs.GetInt(key_blue_pean);
		losse_level = PlayerPrefs.GetInt(key_losse_level);
		high_score = PlayerPrefs.GetInt(key_high_score);
		music = PlayerPrefs.GetInt(key_music);
		rated = PlayerPrefs.GetInt(key_rate);
		id_level_unlock = PlayerPrefs.GetInt(key_id_level_unlock);
		id_player_unlock = PlayerPrefs.GetInt(key_id_player_unlock);
		id_player_select = PlayerPrefs.GetInt(key_id_player_select);
		touch_first_enemy = PlayerPrefs.GetInt(key_first_touch_enemy);
		touch_first_robo = PlayerPrefs.GetInt(key_first_touch_robo);
		delta_time_spin = PlayerPrefs.GetInt(key_delta_time_spin);
	}

	/// <summary>
	/// The field is passed by ref so that one call updates both memory and storage, e.g. Save(ref
	/// Data.gold, Data.gold + 100, Data.key_gold). The store is flushed after every single write,
	/// not in batches.
	/// </summary>
	public static void Save(ref int variable, int value, string key) {
		variable = value;
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Flush();
	}

	/// <summary>
	/// The string form of the same write, used by the top score panel to keep the typed name.
	/// </summary>
	public static void Save(ref string variable, string value, string key) {
		variable = value;
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Flush();
	}
}
