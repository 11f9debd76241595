using UnityEngine;
using UnityEngine.UI;
using PlayerPrefs = Utilities.PlayerPrefs;

/// <summary>
/// The top score panel: shows the player's name and high score, and the score server's answer to
/// the high score sent through the scene's BRequest (or its error).
/// </summary>
public class TopScoreController : MonoBehaviour {
	public Text txt_name, txt_high_score, txt_rank;
	public InputField input_name;
	public BRequest request;

	void Awake() {
		request.RequestSuccess += show_rank;
		request.RequestError += show_rank;
	}

	void OnEnable() {
		int high_score = PlayerPrefs.GetInt(Data.key_high_score);
		txt_name.text = Data.name;
		txt_high_score.text = high_score.ToString();
		// No device id here: the server keeps the player by name.
		request.SendRequest(string.Empty, Data.name, high_score, "fight", "story");
	}

	void show_rank(string text) {
		txt_rank.text = text;
	}

	/// <summary>
	/// The rename panel's OK: keeps the typed name; an empty one keeps the old.
	/// </summary>
	public void save_name() {
		if(!string.IsNullOrEmpty(input_name.text)) {
			Data.Save(ref Data.name, input_name.text, Data.key_name);
		}
	}
}
