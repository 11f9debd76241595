using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top score panel: shows the player's name and high score, and the score server's answer.
/// </summary>
public class TopScoreController : MonoBehaviour {
	public Text txt_name, txt_high_score, txt_rank;
	public InputField input_name;
	public BRequest request;

	void OnEnable() {
	}

	/// <summary>
	/// The rename panel's OK: keeps the typed name; an empty one keeps the old.
	/// </summary>
	public void save_name() {
	}
}
