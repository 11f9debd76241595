using UnityEngine;

/// <summary>
/// Plays the game's sound clips by name, once each.
/// </summary>
public class SoundManager : MonoBehaviour {
	static SoundManager instance;
	public AudioClip[] clips;
	public AudioSource audioSource;

	void Awake() {
		instance = this;
	}

	public static void PlaySound(string name) {
		if(instance == null) {
			return;
		}
		foreach(AudioClip clip in instance.clips) {
			if(clip.name.Equals(name)) {
				instance.audioSource.clip = clip;
				instance.audioSource.Play();
			}
		}
	}
}
