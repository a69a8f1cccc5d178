/*
 * Shows a loading screen where a fill bar grows each frame until it is full, then reveals a
 * continue button that loads the GamePlay scene after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour {

	public Image 		ProgressBarSlider;
	public GameObject	 continueBtn;
	bool 				isProgBarStart;
	public GameObject 	ProgressBarPanel;
	private SoundController  soundController;

	public Text levelNo;

	void OnEnable () {
		isProgBarStart = true;  
	}
		
	void Start () {
		soundController	= FindObjectOfType<SoundController>();
		LevelNoHeadingUpdateUI ();
	}

	void Update () {
		if (ProgressBarSlider.fillAmount <= 1 && isProgBarStart) {
			// Adds 0.01 per frame, so an empty bar fills in about 100 frames; once it is full, the
			// flag stops further growth.
			ProgressBarSlider.fillAmount = ProgressBarSlider.fillAmount + 0.01f;
			if (ProgressBarSlider.fillAmount >= 1) {
				isProgBarStart	= false;
				continueBtn.SetActive (true);
				ProgressBarPanel.SetActive (false);
			}
		}
	}

	private void LevelNoHeadingUpdateUI () { 
		levelNo.text = "level # "+UIController.SelectedLevel;
	}

	public void ContinueBtnClicked () {
		// The ad calls below run at once, while the scene load waits 0.1 seconds inside the
		// coroutine.
		StartCoroutine (WaitForDelay (1));
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
		if (AdsManager.Instance) {
			AdsManager.Instance.OnLoadingGameplay();
			AdsManager.Instance.HideBanner();
		}
	}

	IEnumerator WaitForDelay (int val) {
		yield return new WaitForSeconds (0.1f);
		switch (val) {
		case 1:
			SceneManager.LoadScene ("GamePlay");
			break;
		}
	}
}
