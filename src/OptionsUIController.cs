/*
 * Runs the options screen, with on/off toggles for music and sound and a choice between tilt and
 * buttons for steering. Each setting is stored through Constants and PlayerPrefs and mirrored in
 * the button sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsUIController : MonoBehaviour {
	public Sprite 	btnOn_Img;
	public Sprite 	btnOff_Img;
	public Image 	music_Img;
	public Image 	sound_Img;
	public Image 	tilt_Img;
	public Image 	button_Img;
	public Sprite 	checkboxOn;
	public Sprite 	checkboxOff;
	SoundController soundController;

	void Start () {
		setBtns ();
		soundController		= FindObjectOfType<SoundController>();
		VehicleControlsUpdateUI ();
	}

	void setBtns () {
		// A missing key is written as 0 and shown as on; when the key exists, Constants.isMusicOn
		// decides which sprite to show.
		if (PlayerPrefs.HasKey ("music")) {
			if (!Constants.isMusicOn ()) {
				music_Img.sprite = btnOff_Img;
			} else {
				music_Img.sprite = btnOn_Img;
			}
		} else {
			PlayerPrefs.SetInt ("music", 0);
			music_Img.sprite = btnOn_Img;
		}

		if (PlayerPrefs.HasKey ("sound")) {
			if (!Constants.isSoundOn ()) {
				sound_Img.sprite = btnOff_Img;
			} else {
				sound_Img.sprite = btnOn_Img;
			}
		} else {
			PlayerPrefs.SetInt ("sound", 0);
			sound_Img.sprite = btnOn_Img;
		}

	}



	public void MusicClicked () {
		// The off sprite goes with setMusic(1) and the on sprite with setMusic(0), which matches
		// the default of 0 shown as on in setBtns. Music is stopped or restarted to match.
		if (Constants.isMusicOn ()) {
			music_Img.sprite = btnOff_Img;
			Constants.setMusic (1);
			soundController.StopMusicCheck();
		} else {
			music_Img.sprite = btnOn_Img;
			Constants.setMusic (0);
			soundController.MenuMusicPlay();
		}
		soundController.ButtonSoundPlay();
	}

	public void SoundClicked () {
		// Uses the same pairing as music: 1 goes with the off sprite and 0 with the on sprite.
		if (Constants.isSoundOn ()) {
			sound_Img.sprite = btnOff_Img;
			Constants.setSound (1);
		} else {
			sound_Img.sprite = btnOn_Img;
			Constants.setSound (0);
		}
		soundController.ButtonSoundPlay();
	}

	public void BackPressed(){
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
		if (AdsManager.Instance) {
			AdsManager.Instance.OnSettings();
		}
		Resources.UnloadUnusedAssets ();
	}

	private void VehicleControlsUpdateUI () {
		if (Constants.GetVehicleControl () == "tilt") {
			tilt_Img.sprite 	= checkboxOn;
			button_Img.sprite 	= checkboxOff;
		} else {
			tilt_Img.sprite 	= checkboxOff;
			button_Img.sprite 	= checkboxOn;
		}
	}

	public void CheckBoxClicked (string val) {
		// Any value other than "tilt" selects and stores "buttons", so exactly one checkbox is
		// shown as on.
		if (val == "tilt") {
			tilt_Img.sprite = checkboxOn;
			button_Img.sprite = checkboxOff;
			Constants.SetVehicleControl ("tilt");
		} else {
			tilt_Img.sprite = checkboxOff;
			button_Img.sprite = checkboxOn;
			Constants.SetVehicleControl ("buttons");
		}
		soundController.ButtonSoundPlay();
	}
}
