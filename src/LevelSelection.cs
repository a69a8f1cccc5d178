/*
 * Drives the level-selection panel for the current mission mode and stores progress in PlayerPrefs
 * under keys built from UIController's static SelectedMissionMode and SelectedLevel. On each
 * enable it can force every level open, then locks all ten buttons and reopens as many as the
 * stored unlock count, cycling through three button sprites. Static helpers read and raise the
 * unlock count and the per-level stars after a level is played. The click handlers record the
 * chosen level and hand off to the vehicle-selection panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour {

	public GameObject[]			 levelList;
	public GameObject[] 		    totalObjectivesList;
	public Sprite[] 				LevelImgList;

	int[] EasyModeNoOfTask = { 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, };
	int[] MediumModeNoOfTask = { 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, };
	int[] HardModeNoOfTask = { 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, };
	int LocalCounter;


 public GameObject[] Mylevelarray;


	[System.Serializable]
	public class Stars
	{
		public string			name;
		public GameObject[] 	totalStar;
	}

	private UIController 	uiController;
	private SoundController  soundController;
	public GameObject 		 playBtn;

	public GameObject mainMenuPanel;
	public GameObject vehicleSelectionPanel;
	public GameObject bg;
	void OnEnable () {
		// UnlockAll must run before the refresh so that a forced count of 10 is what
		// CheckToUpdateLevelsUnlock reads.
		UnlockAll();
		CheckToUpdateLevelsUnlock ();
		print("OnEnable Calling ... ");
	}

	void Start () {
		uiController 	= FindObjectOfType<UIController>();
		soundController	= FindObjectOfType<SoundController>();
	}
		
	private void UnlockAll () {
		if (PlayerPrefs.GetInt ("Unlock_All", 0) == 1) {
			PlayerPrefs.SetInt ("MissionMode_" + UIController.SelectedMissionMode, 10);
		}
	}


	private void Initialize () {
		string key = "MissionMode_" + UIController.SelectedMissionMode;
		// Only a missing key is seeded, so the first level is open from the start and stored
		// progress is never overwritten.
		if (!PlayerPrefs.HasKey (key)) {
			PlayerPrefs.SetInt (key, 1);
		}
	}

	public static int GetTotalUnlockLevels () {
		// With no default given, a missing key reads as 0; CheckToUpdateLevelsUnlock calls
		// Initialize first, so it sees at least 1.
		return PlayerPrefs.GetInt ("MissionMode_" + UIController.SelectedMissionMode);
	}

	public static void SetTotalUnlockLevels () {
		// Raises the count only when the player finished the newest open level: with 3 unlocked,
		// finishing level 3 stores 4, replaying level 2 changes nothing, and level 10 adds
		// nothing.
		if (UIController.SelectedLevel < 10 && UIController.SelectedLevel == GetTotalUnlockLevels ()) {
			int val = GetTotalUnlockLevels ();
			val++;
			PlayerPrefs.SetInt ("MissionMode_" + UIController.SelectedMissionMode, val);
		}
	}

	public static int GetTotalStarsInEachLevel (int levelno) {
		return PlayerPrefs.GetInt ("MissionModeStars_" + UIController.SelectedMissionMode + "_" + levelno, 0);
	}

	public static void SetTotalStarsInEachLevel (int newVal) {
		// Writes only when the earned LevelStar beats the stored value, and the sum is capped:
		// stored 1 plus newVal 3 gives 4, which is saved as 3.
		if (UIController.LevelStar > GetTotalStarsInEachLevel (UIController.SelectedLevel)) {
			int val = GetTotalStarsInEachLevel (UIController.SelectedLevel);
			val += newVal;
			if (val > 3) {
				val = 3;
			}
			PlayerPrefs.SetInt ("MissionModeStars_" + UIController.SelectedMissionMode + "_"
			                    + UIController.SelectedLevel, val);
		}

	}

	void DisableAllStars () {
		
	}

	public void CheckToUpdateLevelsUnlock () {
		Initialize ();
		int val = 0;
		int starCnt = 0;
		// The first ten buttons are locked with sprite 3 first, so levelList needs at least ten
		// entries and LevelImgList at least four.
		for (int counter = 0; counter < 10; counter++) {
			levelList [counter].GetComponent<Button>().interactable = false;
			levelList[counter].GetComponent<Image>().sprite=LevelImgList[3];
		}
		val = GetTotalUnlockLevels ();
		LocalCounter = 0;
		for (int l = 0; l < val; l++) {
			levelList [l].GetComponent<Image> ().sprite = LevelImgList [LocalCounter];
			levelList [l].GetComponent<Button>().interactable = true;
			levelList [l].GetComponent<Image>().SetNativeSize();
			// Sprites 0, 1 and 2 repeat along the open levels, so levels 1 to 5 get 0, 1, 2, 0, 1.
			if (LocalCounter == 2)
				LocalCounter = 0;
			else
				LocalCounter++;
			starCnt = l + 1;
			starCnt = GetTotalStarsInEachLevel (starCnt);
		}

	}
		
	public void LevelsClick (int val) {
		LevelObjectiveDescription (val);
		UIController.SelectedLevel = val;
		playBtn.SetActive (true); 
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
		print ("level clicked = " + val);
	}

	public void PlayBtnClicked () {
		
		gameObject.SetActive (false);
		mainMenuPanel.SetActive( false);
		bg.SetActive (false);
		vehicleSelectionPanel.SetActive( true);
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
	}

	public void BackBtnClicked () {
		// The coroutine runs on uiController because this object is deactivated two lines later,
		// and Unity stops coroutines owned by an inactive object.
		uiController.StartCoroutine (WaitForDelay (0));
		playBtn.SetActive (false);
		mainMenuPanel.SetActive (true);
		gameObject.SetActive (false);
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
	}

	IEnumerator WaitForDelay (int val) {
		yield return new WaitForSeconds (0.1f);
		switch (val) {
		case 0:
			for (int i = 0; i < totalObjectivesList.Length; i++) {
				totalObjectivesList [i].SetActive (false);
			}
			break;
		}
	}
	private void LevelObjectiveDescription (int val) {
	}
}
