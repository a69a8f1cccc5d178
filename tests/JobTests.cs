/*
 * Drives the menu scripts directly, without the console loop: each test builds a fresh scene with
 * Menu.Build, advances it with Host.RunFrame, calls button methods and checks switches, sprites,
 * pressable buttons, stored PlayerPrefs, played clips and console text. PlayerPrefs,
 * UIController's statics and Console.Out outlive a scene, so the constructor resets them before
 * each test, and the tests run one at a time because they all share them. Frame counts matter: a
 * script switched on gets Start only on the next frame, and coroutine timings are checked in
 * frames of 1/60 s.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test a job of the menu, each on a fresh scene from the start's Menu.Build, then the rules
/// that the jobs rest on.
/// </summary>
public class JobTests {
	/// <summary>
	/// xUnit makes a new instance for each test, so each test reads only its own console output.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public JobTests () {
		// DeleteAll makes every test start as a first run, with no stored cash, unlocks or
		// settings.
		PlayerPrefs.DeleteAll ();
		UIController.SelectedMissionMode = 1;
		UIController.SelectedLevel = 1;
		UIController.LevelStar = 1;
		System.Console.SetOut (output);
	}

	static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Host.RunFrame ();
		}
	}

	/// <summary>
	/// includeInactive lets a test reach scripts on panels that are still off; the first in
	/// creation order is returned.
	/// </summary>
	static T Get<T> () where T : Component {
		return UnityEngine.Object.FindObjectOfType<T> (true);
	}

	/// <summary>
	/// One frame wakes and starts UIController, SoundController and AdsManager, whose objects are
	/// on, while the panels stay asleep.
	/// </summary>
	static UIController Open () {
		Menu.Build ();
		Frames (1);
		return Get<UIController> ();
	}

	/// <summary>
	/// PlayBtnClicked is expected to switch the vehicle panel on, which runs its Awake and OnEnable
	/// at once; the frame after runs its Start.
	/// </summary>
	static VehicleSelection OpenVehicles () {
		Open ().levelSelection.PlayBtnClicked ();
		Frames (1);
		return Get<VehicleSelection> ();
	}

	static int Pressable (GameObject[] buttons) {
		return buttons.Count (b => b.GetComponent<Button> ().interactable);
	}

	[Fact]
	public void MainMenuShowsStoredTotalsAndPlaysMusic () {
		PlayerPrefs.SetInt ("TotalCash", 700);
		PlayerPrefs.SetInt ("TotalScore", 55);
		PlayerPrefs.SetInt ("VideoPlayCounter", 3);
		UIController ui = Open ();
		Assert.Equal ("700", ui.totalCash.text);
		Assert.Equal ("55", ui.totalScore.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("VideoPlayCounter"));
		// The default 9 comes back only for a missing key, so 0 shows the key was written.
		Assert.Equal (0, PlayerPrefs.GetInt ("isPlayerDieOnce", 9));
		AudioSource music = Get<AudioSource> ();
		Assert.True (music.isPlaying && music.loop);
		Assert.Equal ("Menu music", music.clip.name);
		Assert.Contains ("total cash :700", output.ToString ());
	}

	[Fact]
	public void MissionModeOpensLevelsUpToItsUnlockCount () {
		PlayerPrefs.SetInt ("MissionMode_2", 5);
		UIController ui = Open ();
		LevelSelection levels = ui.levelSelection;
		ui.PressedMissionMode (2);
		Assert.True (levels.gameObject.activeSelf);
		// With five levels open, levels 1 to 5 take sprites 0, 1, 2, 0, 1 in turn and the five
		// locked ones take the fourth, the lock sprite.
		Assert.Equal (new [] { 0, 1, 2, 0, 1, 3, 3, 3, 3, 3 },
			levels.levelList.Select (l => System.Array.IndexOf (levels.LevelImgList, l.GetComponent<Image> ().sprite)));
		Assert.Equal (5, Pressable (levels.levelList));
		Assert.All (levels.Mylevelarray, o => Assert.True (o.activeSelf));
		ui.PressedMissionMode (3);
		// Mode 3 has nothing stored yet still expects one open level, and Mylevelarray then goes
		// off.
		Assert.Equal (1, Pressable (levels.levelList));
		Assert.All (levels.Mylevelarray, o => Assert.False (o.activeSelf));
	}

	[Fact]
	public void PickedLevelBecomesSelectedAndShowsPlay () {
		PlayerPrefs.SetInt ("MissionMode_1", 3);
		UIController ui = Open ();
		ui.PressedMissionMode (1);
		ui.levelSelection.LevelsClick (3);
		Assert.Equal (3, UIController.SelectedLevel);
		Assert.True (ui.levelSelection.playBtn.activeSelf);
	}

	[Fact]
	public void LevelSelectionBackReturnsToMenuAndPlayOpensVehicles () {
		UIController ui = Open ();
		LevelSelection levels = ui.levelSelection;
		ui.PressedMissionMode (1);
		Frames (1);
		levels.LevelsClick (1);
		levels.BackBtnClicked ();
		Assert.False (levels.playBtn.activeSelf || levels.gameObject.activeSelf);
		Assert.True (levels.mainMenuPanel.activeSelf);
		// These counts pin the timing: five frames after Back the first objective is on, and two
		// frames later all of them are off.
		Frames (5);
		Assert.True (levels.totalObjectivesList [0].activeSelf);
		Frames (2);
		Assert.All (levels.totalObjectivesList, o => Assert.False (o.activeSelf));
		ui.PressedMissionMode (1);
		levels.PlayBtnClicked ();
		Assert.False (levels.gameObject.activeSelf || levels.mainMenuPanel.activeSelf || levels.bg.activeSelf);
		Assert.True (levels.vehicleSelectionPanel.activeSelf);
	}

	[Fact]
	public void FinishingTheHighestOpenLevelOpensTheNextUpToTen () {
		UIController ui = Open ();
		ui.PressedMissionMode (1);
		ui.levelSelection.LevelsClick (1);
		// With SelectedLevel 1 and one open level, finishing raises the count to 2; the repeat
		// leaves it at 2, matching the rule that only the highest open level counts.
		LevelSelection.SetTotalUnlockLevels ();
		Assert.Equal (2, LevelSelection.GetTotalUnlockLevels ());
		LevelSelection.SetTotalUnlockLevels ();
		Assert.Equal (2, LevelSelection.GetTotalUnlockLevels ());
		ui.PressedMissionMode (1);
		Assert.Equal (2, Pressable (ui.levelSelection.levelList));
		PlayerPrefs.SetInt ("MissionMode_1", 10);
		UIController.SelectedLevel = 10;
		LevelSelection.SetTotalUnlockLevels ();
		Assert.Equal (10, LevelSelection.GetTotalUnlockLevels ());
	}

	[Fact]
	public void StarsAreSavedOnlyWhenBeatenAddedAndCappedAtThree () {
		UIController.SelectedLevel = 2;
		UIController.LevelStar = 2;
		LevelSelection.SetTotalStarsInEachLevel (2);
		Assert.Equal (2, LevelSelection.GetTotalStarsInEachLevel (2));
		LevelSelection.SetTotalStarsInEachLevel (1);
		Assert.Equal (2, LevelSelection.GetTotalStarsInEachLevel (2));
		UIController.LevelStar = 3;
		LevelSelection.SetTotalStarsInEachLevel (2);
		Assert.Equal (3, LevelSelection.GetTotalStarsInEachLevel (2));
	}

	[Fact]
	public void UnlockAllOpensEveryLevelVehicleAndColour () {
		UIController ui = Open ();
		ui.UnlockAll ("");
		ui.PressedMissionMode (2);
		Assert.Equal (10, Pressable (ui.levelSelection.levelList));
		ui.levelSelection.PlayBtnClicked ();
		Frames (1);
		VehicleSelection vehicles = Get<VehicleSelection> ();
		Assert.All (vehicles.vehicle_LowerLockList.Concat (vehicles.ColorBtnList), o => Assert.False (o.activeSelf));
		Assert.Equal (5, Pressable (vehicles.ColorList));
	}

	[Fact]
	public void VehicleSelectionFirstRunOwnsOnlyVehicleZero () {
		VehicleSelection vehicles = OpenVehicles ();
		// On an empty store only vehicle 0 is owned: its lower lock is off, no centre lock or Buy
		// shows, Continue is pressable and every colour is still locked.
		Assert.Equal (new [] { false, true, true, true, true, true }, vehicles.vehicle_LowerLockList.Select (o => o.activeSelf));
		Assert.True (vehicles.vehicleList [0].activeSelf && vehicles.StatsList [0].activeSelf);
		Assert.False (vehicles.vehicle_CenterLock.activeSelf || vehicles.buyBtn.activeSelf);
		Assert.Equal (1, Pressable (new [] { vehicles.continueBtn }));
		Assert.Equal ("5000", vehicles.vehicleBuy_txt.text);
		Assert.All (vehicles.ColorBtnList, o => Assert.True (o.activeSelf));
		Assert.Equal (0, Pressable (vehicles.ColorList));
		// One step right shows vehicle 1, which is not owned: the centre lock and Buy appear,
		// Continue goes unpressable and the price reads 6000 instead of 5000.
		vehicles.ArrowBtnClicked ("Right");
		Assert.True (vehicles.vehicle_CenterLock.activeSelf && vehicles.buyBtn.activeSelf);
		Assert.Equal (0, Pressable (new [] { vehicles.continueBtn }));
		Assert.Equal ("6000", vehicles.vehicleBuy_txt.text);
	}

	[Fact]
	public void BrowsingWrapsAtBothEndsAndStoresTheShownVehicle () {
		VehicleSelection vehicles = OpenVehicles ();
		// From vehicle 0, Left wraps to 5 and Right from 5 back to 0; each step stores the shown
		// index as SelectedVehicle and leaves exactly one vehicle on.
		foreach ((string arrow, int shown) in new [] { ("Left", 5), ("Right", 0), ("Right", 1) }) {
			vehicles.ArrowBtnClicked (arrow);
			Assert.Same (vehicles.vehicleList [shown], Assert.Single (vehicles.vehicleList, v => v.activeSelf));
			Assert.Equal (shown, PlayerPrefs.GetInt ("SelectedVehicle"));
		}
		vehicles.DirectVehicleShow (3);
		Assert.True (vehicles.vehicleList [3].activeSelf && vehicles.StatsList [3].activeSelf);
		Assert.Equal (3, PlayerPrefs.GetInt ("SelectedVehicle"));
	}

	[Fact]
	public void BuyingAVehicleTakesItsPriceOnlyWithEnoughCash () {
		PlayerPrefs.SetInt ("TotalCash", 9000);
		VehicleSelection vehicles = OpenVehicles ();
		PurchasingPopUp popUp = vehicles.purchasingPopUp.GetComponent<PurchasingPopUp> ();
		vehicles.DirectVehicleShow (3);
		vehicles.vehicleBuyBtnClicked ();
		// This frame runs the pop-up's Start, which it needs to find VehicleSelection; later
		// presses need no frame, because Start runs only once.
		Frames (1);
		popUp.YesBtnClicked ();
		Assert.Equal (1, PlayerPrefs.GetInt ("Vehicle_3"));
		// 9000 minus the 1000 left means vehicle 3 costs 8000.
		Assert.Equal (1000, Constants.GetTotalCash ());
		Assert.False (vehicles.vehicle_LowerLockList [3].activeSelf || vehicles.vehicle_CenterLock.activeSelf || popUp.gameObject.activeSelf);
		vehicles.ArrowBtnClicked ("Right");
		vehicles.vehicleBuyBtnClicked ();
		// With 1000 left, vehicle 4 is not bought: no ownership is stored, the cash is unchanged
		// and its locks still show.
		popUp.YesBtnClicked ();
		Assert.Equal (0, PlayerPrefs.GetInt ("Vehicle_4"));
		Assert.Equal (1000, Constants.GetTotalCash ());
		Assert.True (vehicles.vehicle_LowerLockList [4].activeSelf && vehicles.vehicle_CenterLock.activeSelf);
	}

	[Fact]
	public void BuyingAColourMakesItsButtonPressable () {
		PlayerPrefs.SetInt ("TotalCash", 2500);
		VehicleSelection vehicles = OpenVehicles ();
		vehicles.ColorBuyBtnClicked (2);
		Frames (1);
		vehicles.purchasingPopUp.GetComponent<PurchasingPopUp> ().YesBtnClicked ();
		// 2500 down to 500 puts colour 2 at 2000; only the bought colour becomes pressable.
		Assert.Equal (500, Constants.GetTotalCash ());
		Assert.False (vehicles.ColorBtnList [2].activeSelf);
		Assert.True (vehicles.ColorList [2].GetComponent<Button> ().interactable);
		Assert.Equal (1, Pressable (vehicles.ColorList));
	}

	[Fact]
	public void PickingAColourPaintsOnlyTheShownBody () {
		VehicleSelection vehicles = OpenVehicles ();
		vehicles.DirectVehicleShow (2);
		vehicles.ColorClicked (4);
		Assert.Same (vehicles.vehicleColorList [4].mainTexture, vehicles.vehicleBodyList [2].GetComponent<MeshRenderer> ().material.mainTexture);
		// Body 0 keeps no texture because each renderer holds its own material, not a shared one.
		Assert.Null (vehicles.vehicleBodyList [0].GetComponent<MeshRenderer> ().material.mainTexture);
		Assert.Equal (4, PlayerPrefs.GetInt ("SelectedVehicleColor"));
	}

	[Fact]
	public void LeavingTheVehicleSelection () {
		VehicleSelection vehicles = OpenVehicles ();
		// Cash is set after opening, so the 123 checked below shows that Back rereads the store.
		PlayerPrefs.SetInt ("TotalCash", 123);
		vehicles.mainCam.SetActive (false);
		vehicles.BackBtnClicked ();
		Assert.False (vehicles.gameObject.activeSelf);
		Assert.True (vehicles.mainCam.activeSelf);
		Assert.Equal ("123", Get<UIController> ().totalCash.text);
		vehicles.gameObject.SetActive (true);
		vehicles.ContinueBtnClicked ();
		Assert.True (vehicles.loadingPanel.activeSelf);
		Assert.False (vehicles.gameObject.activeSelf);
		vehicles.MsgPopUp.SetActive (true);
		vehicles.BackBtnPopUp ();
		Assert.False (vehicles.MsgPopUp.activeSelf);
		Assert.True (vehicles.carsPanel.activeSelf);
		AudioSource audio = Get<AudioSource> ();
		int played = audio.played.Count;
		vehicles.WatchVideoGetEnergy ();
		vehicles.UnlimitedEnergyClicked ();
		Assert.Equal (played + 2, audio.played.Count);
	}

	[Fact]
	public void LoadingFillsTheBarThenLoadsGamePlay () {
		PlayerPrefs.SetInt ("MissionMode_1", 4);
		Open ().levelSelection.LevelsClick (4);
		Loading loading = Get<Loading> ();
		// The loading panel is switched on by hand here; the level picked by LevelsClick(4)
		// appears in its heading.
		loading.gameObject.SetActive (true);
		Frames (50);
		Assert.Equal ("level # 4", loading.levelNo.text);
		// After 50 frames the bar is expected at half, within three decimals; after 110 frames the
		// continue button replaces the bar panel.
		Assert.Equal (0.5f, loading.ProgressBarSlider.fillAmount, 3);
		Assert.False (loading.continueBtn.activeSelf);
		Frames (60);
		Assert.True (loading.continueBtn.activeSelf);
		Assert.False (loading.ProgressBarPanel.activeSelf);
		loading.ContinueBtnClicked ();
		// Seven frames after Continue, the GamePlay scene has been requested and both ad calls
		// have printed.
		Frames (7);
		Assert.Equal ("GamePlay", SceneManager.loadedScene);
		Assert.Contains ("OnLoadingGameplay", output.ToString ());
		Assert.Contains ("HideBanner", output.ToString ());
	}

	[Fact]
	public void OptionsShowOnWhenNeverSetAndSwitch () {
		Open ();
		OptionsUIController options = Get<OptionsUIController> ();
		options.gameObject.SetActive (true);
		Frames (1);
		Assert.Same (options.btnOn_Img, options.music_Img.sprite);
		Assert.Same (options.btnOn_Img, options.sound_Img.sprite);
		// The default 9 would give 18 for missing keys, so 0 shows both were written as 0, which
		// reads as on.
		Assert.Equal (0, PlayerPrefs.GetInt ("music", 9) + PlayerPrefs.GetInt ("sound", 9));
		Assert.Same (options.checkboxOn, options.button_Img.sprite);
		AudioSource audio = Get<AudioSource> ();
		options.MusicClicked ();
		Assert.False (audio.isPlaying);
		Assert.Equal (1, PlayerPrefs.GetInt ("music"));
		options.MusicClicked ();
		Assert.True (audio.isPlaying);
		Assert.Equal (0, PlayerPrefs.GetInt ("music"));
		options.SoundClicked ();
		// Sound is now off, so the count taken here must not rise on the checkbox press; switching
		// sound back on then adds exactly one clip.
		int played = audio.played.Count;
		options.CheckBoxClicked ("tilt");
		Assert.Equal (played, audio.played.Count);
		Assert.Equal ("tilt", Constants.GetVehicleControl ());
		Assert.Same (options.checkboxOn, options.tilt_Img.sprite);
		options.SoundClicked ();
		Assert.Equal (played + 1, audio.played.Count);
		options.CheckBoxClicked ("other");
		Assert.Equal ("buttons", Constants.GetVehicleControl ());
		options.BackPressed ();
		Assert.Contains ("OnSettings", output.ToString ());
	}

	[Fact]
	public void StoredSettingsKeepMusicAndButtonSoundOff () {
		PlayerPrefs.SetInt ("music", 1);
		PlayerPrefs.SetInt ("sound", 1);
		Constants.SetVehicleControl ("tilt");
		UIController ui = Open ();
		ui.SettingBtnClicked ();
		AudioSource audio = Get<AudioSource> ();
		// With both keys at 1, neither the menu music nor the settings button's sound reaches the
		// source.
		Assert.Empty (audio.played);
		OptionsUIController options = Get<OptionsUIController> ();
		options.gameObject.SetActive (true);
		Frames (1);
		Assert.Same (options.btnOff_Img, options.music_Img.sprite);
		Assert.Same (options.btnOff_Img, options.sound_Img.sprite);
		Assert.Same (options.checkboxOn, options.tilt_Img.sprite);
	}

	[Fact]
	public void MainMenuButtonsOpenOnePopUpAndCallOut () {
		UIController ui = Open ();
		ui.FreeCashBtnClicked ();
		ui.StoreBtnClicked ();
		// Free cash is pressed first and Store second, yet exactly one clone exists, named after
		// Free cash and parented to the UIController's Canvas.
		GameObject popUp = Assert.Single (Resources.FindObjectsOfTypeAll<GameObject> (), o => o.name.EndsWith ("(Clone)"));
		Assert.Equal ("Free cash(Clone)", popUp.name);
		Assert.Same (ui.transform, popUp.transform.parent);
		ui.MoreGameBtnClicked ();
		Assert.True (ui.moreGames.activeSelf);
		ui.RateUsBtn ();
		Assert.Equal ("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier, Application.openedURL);
		ui.ExitBtnClicked ();
		Assert.Contains ("OnExit", output.ToString ());
		AudioSource audio = Get<AudioSource> ();
		int played = audio.played.Count;
		ui.SettingBtnClicked ();
		ui.DailyBonusBtnClicked ();
		Assert.Equal (played + 2, audio.played.Count);
		Host.Quit ();
		// Quit sends OnApplicationQuit to scripts that are on; the test expects NowDate to be
		// stored by then.
		Assert.True (PlayerPrefs.HasKey ("NowDate"));
	}
}
