/*
 * Runs the main menu: it shows cash and score from Constants, starts the menu music, opens pop-ups
 * and passes the chosen mission mode to the level-selection panel. Its static fields
 * SelectedMissionMode, SelectedLevel and LevelStar are the shared state that the other screens
 * read to build PlayerPrefs keys. As static fields, they keep their values across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {


	public Text totalCash;
	public Text totalScore;
	public Transform 	CamPosition;
	public GameObject 	canvas;
	public LevelSelection levelSelection;
	public GameObject levelSel;
	private SoundController  soundController;
	public GameObject storeUI;
	public GameObject freeCash;
	public GameObject moreGames;
	public Text unlockAll_txt;


	private GameObject PopUpObj;
	void OnEnable () {
		// soundController is assigned in Start, which runs after the first OnEnable, so this
		// branch only plays music when the menu is enabled again later.
		if (soundController != null) {
			soundController.MenuMusicPlay ();
			// After these two writes the loop flag ends up true.
			soundController.GetComponent<AudioSource>().loop = enabled;
			soundController.GetComponent<AudioSource>().loop = true;
		}
		print ("total cash :"+Constants.GetTotalCash());
	}

	void Start () {
		// Resets these counters to 0 each time the menu starts.
		PlayerPrefs.SetInt ("VideoPlayCounter", 0);
		UpdateTotalCashUI ();
		soundController			= FindObjectOfType<SoundController>();
		if(soundController != null){
			soundController.MenuMusicPlay ();
		}
		TotalScoreUIUpdate ();
		PlayerPrefs.SetInt ("isPlayerDieOnce", 0);
		if (soundController != null) {
			soundController.MenuMusicPlay ();
			soundController.GetComponent<AudioSource> ().loop = enabled;
			soundController.GetComponent<AudioSource> ().loop = true;
		}

		SetServerValues ();

	}

	void Update () {
	}

	public void UnlockAll (string val) {
		PlayerPrefs.SetInt ("Unlock_All", 1);
	}
		
	void SetServerValues () {
	}

	void OnApplicationQuit () {
		// Stores the quit time as DateTime.ToBinary text, which DateTime.FromBinary can turn back
		// into the same time.
		PlayerPrefs.SetString ("NowDate", System.DateTime.Now.ToBinary().ToString());
	}

	public void TotalScoreUIUpdate () {
		totalScore.text = Constants.GetTotalScore ().ToString ();
	}

	public void PressedMissionMode (int val) {
		// The mode must be set before the refresh, because the unlock keys are built from it.
		SelectedMissionMode = val;
		levelSelection.CheckToUpdateLevelsUnlock ();
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
		// Mode 3 hides every object in Mylevelarray, and any other mode shows them.
		if (val == 3) {
			for (int i = 0; i < levelSelection.Mylevelarray.Length; i++) {
				levelSelection.Mylevelarray [i].SetActive (false);
			}
		} else {
			for (int i = 0; i < levelSelection.Mylevelarray.Length; i++) {
				levelSelection.Mylevelarray [i].SetActive (true);
			}
		}
		levelSel.SetActive (true);
		print ("SelectedMissionMode "+SelectedMissionMode);
	}

	public void ExitBtnClicked () {
		if (AdsManager.Instance) {
			AdsManager.Instance.OnExit ();
		}
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
	}

	public void SettingBtnClicked () {
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
	}

	public void DailyBonusBtnClicked () {
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
	}

	public void MoreGameBtnClicked () {
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
		moreGames.SetActive (true);
	}

	public void FreeCashBtnClicked () {
		
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
		// Only one pop-up is spawned at a time; Unity's null check also treats a destroyed
		// instance as null, so another pop-up can open once the first is destroyed.
		if (PopUpObj == null) {
			PopUpShow (freeCash);
		}
	}

	public void StoreBtnClicked () {
		
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
		if (PopUpObj == null) {
			PopUpShow (storeUI);
		}
	}

	/// <summary>
	/// Passing false to SetParent keeps the copy's local layout under this canvas object.
	/// </summary>
	void PopUpShow (GameObject popUp) {
		PopUpObj= Instantiate (popUp);
		PopUpObj.gameObject.transform.SetParent (gameObject.transform, false);
	}
		

	public void UpdateTotalCashUI () {
		totalCash.text =Constants.GetTotalCash().ToString ();
	}

	public void RateUsBtn () {
		Application.OpenURL ("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
	}

	/// <summary>
	/// Mode and level both default to 1, so the first keys read are MissionMode_1 and level 1.
	/// </summary>
	public static int SelectedMissionMode = 1;

	public static int SelectedLevel=1;
	public static int LevelStar=1;


}
