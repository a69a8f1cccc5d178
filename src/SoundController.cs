using UnityEngine;

/// <summary>
/// Sits on the object that holds the music's AudioSource. The button sound plays once on the same
/// source.
/// </summary>
public class SoundController : MonoBehaviour {
	public AudioClip menuMusic;
	public AudioClip buttonSound;

	public void MenuMusicPlay () {
		if (Constants.isMusicOn ()) {
			GetComponent<AudioSource> ().clip = menuMusic;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void StopMusicCheck () {
		if (!Constants.isMusicOn ()) {
			GetComponent<AudioSource> ().Stop ();
		}
	}

	public void ButtonSoundPlay () {
		if (Constants.isSoundOn ()) {
			GetComponent<AudioSource> ().PlayOneShot (buttonSound);
		}
	}
}
