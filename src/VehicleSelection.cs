/*
 * Runs the vehicle showroom, which shows one vehicle at a time by the index Counter along with its
 * stats, lock overlay, price and colour buttons, and saves the chosen index and colour to
 * PlayerPrefs. Ownership lives in the Vehicle_i and Color_i keys, where 1 means unlocked and a
 * missing key reads as locked. Buy buttons compare cash with the price and open the purchasing
 * pop-up. The PurchaseActive methods mark an item as owned, spend the cash and refresh the locks.
 * Continue hands over to the loading panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelection : MonoBehaviour {
	public GameObject[] 	vehicleList;
	public GameObject[] 	vehicleBodyList;
	public Material[] 		vehicleColorList;
	[HideInInspector]
	public int				Counter;
	[HideInInspector]
	public int				ColorCounter;

	private SoundController soundController;

	public GameObject loadingPanel;
	public GameObject vehicleSelection_UI;
	public GameObject MsgPopUp;
	public GameObject carsPanel;
	public GameObject mainCam;
	public Text EnergyMsg;
	public GameObject[] 	vehicle_LowerLockList;
	public GameObject[] 	ColorBtnList;
	public GameObject[] 	ColorList;
	public GameObject vehicle_CenterLock;
	public GameObject buyBtn;
	public GameObject continueBtn;
	public Text vehicleBuy_txt;
	public GameObject [] StatsList;
	/// <summary>
	/// Counter must stay below 6 and ColorCounter below 5 to index these price lists.
	/// </summary>
	int[] vehiclePriceList = {5000,6000,7000,8000,10000,12000};
	int[] colorPriceList = {1000,1500,2000,2500,3000};
	private UIController uicontroller;
	public GameObject purchasingPopUp;
	void OnEnable () {
		// OnEnable runs after Awake but before Start, so forced unlocks are written before Start
		// reads the keys.
		UnLockAll();
	}

	private void UnLockAll () {
		if (PlayerPrefs.GetInt ("Unlock_All", 0) == 1) {
			for (int i = 0; i < vehicleList.Length; i++) {
				PlayerPrefs.SetInt ("Vehicle_" + i, 1);
			}
			for (int i = 0; i < ColorList.Length; i++) {
				PlayerPrefs.SetInt ("Color_" + i, 1);
			}
		}
	}

	void Awake () {
		// Counter is still 0 here, so on a fresh install this first pass can show vehicle 0 as
		// locked. Start corrects this by running CenterLock and ColorEnable again after
		// InitVehicleLock seeds the keys.
		ShowVehicle();
		soundController = FindObjectOfType<SoundController>();
	}

	void Start () {
		uicontroller 		= FindObjectOfType<UIController>();
		InitVehicleLock ();
		VehicleLowerLocksEnable ();
		CenterLock ();
		ColorEnable ();
		InitCar ();
	}
		
	void ShowVehicle() {
		for (int i = 0; i < vehicleList.Length; i++) {
			vehicleList[i].SetActive(false);
		}
		vehicleList [Counter].SetActive(true);
		SetSelectedVehicle (Counter);
		StatsShow ();
		CenterLock ();
		ColorEnable ();
	}

	void InitVehicleLock () {
		// Seeds ownership once, on first run: vehicle 0 is owned and every other index in
		// vehicle_LowerLockList is locked.
		if (!PlayerPrefs.HasKey ("Vehicle_0")) {
			for (int i = 0; i < vehicle_LowerLockList.Length; i++) {
				if (i == 0) {
					PlayerPrefs.SetInt ("Vehicle_" + i, 1);
				} else {
					PlayerPrefs.SetInt ("Vehicle_" + i, 0);
				}
			}
		}
	}

	void VehicleLowerLocksEnable () {
		for (int i = 0; i < vehicle_LowerLockList.Length; i++) {
			// GetInt with no default returns 0 for a missing key, so an unseeded vehicle shows its
			// lock.
			if (PlayerPrefs.GetInt ("Vehicle_" + i) == 0) {
				vehicle_LowerLockList [i].SetActive (true);
			} else {
				vehicle_LowerLockList [i].SetActive (false);
			}
		} 
	}
	public void PurchaseActiveVehicle () {
		PlayerPrefs.SetInt ("Vehicle_"+Counter, 1);
		// The affordability check happens earlier, in vehicleBuyBtnClicked, which sets isPurchase
		// on the pop-up before it opens.
		Constants.ConsumeTotalCash (vehiclePriceList [Counter]);
		CenterLock ();
		VehicleLowerLocksEnable ();
	}

	public void PurchaseActiveColor () {
		PlayerPrefs.SetInt ("Color_"+ColorCounter, 1);
		Constants.ConsumeTotalCash (colorPriceList [ColorCounter]);
		ColorEnable ();
	}

	void ColorEnable () {
		for (int i = 0; i < ColorBtnList.Length; i++) {
			if (PlayerPrefs.GetInt ("Color_" + i) == 0) {
				ColorBtnList[i].SetActive (true);
				// A locked colour shows its buy button and disables the colour button, and an
				// owned colour does the reverse.
				ColorList [i].GetComponent <Button> ().interactable = false;
			} else {
				ColorBtnList [i].SetActive (false);
				ColorList [i].GetComponent <Button> ().interactable = true;
			}
		}
	}

	void CenterLock () {
		if (PlayerPrefs.GetInt ("Vehicle_" + Counter) == 0) {
			vehicle_CenterLock.SetActive (true);
			buyBtn.SetActive (true);
			continueBtn.GetComponent <Button> ().interactable = false;
		} else {
			vehicle_CenterLock.SetActive (false);
			buyBtn.SetActive (false);
			continueBtn.GetComponent <Button> ().interactable = true;
		}
		// The price label is updated for owned vehicles as well as locked ones.
		vehicleBuy_txt.text = vehiclePriceList [Counter].ToString ();
	}

	void StatsShow () {
		for (int i = 0; i < StatsList.Length; i++) {
			StatsList [i].SetActive (false);
		}
		StatsList [Counter].SetActive (true);
	}

	public void ColorBuyBtnClicked (int index) {
		ColorCounter = index;
		if (Constants.GetTotalCash () >= colorPriceList [index]) {
			purchasingPopUp.GetComponent<PurchasingPopUp> ().isPurchase = true;
			print ("buy success");
		} else {
			purchasingPopUp.GetComponent<PurchasingPopUp> ().isPurchase = false;
			print ("not buy");
		}
		purchasingPopUp.SetActive (true);
		// PurchasingType false marks a colour purchase, while vehicleBuyBtnClicked sets it true
		// for a vehicle.
		purchasingPopUp.GetComponent <PurchasingPopUp> ().PurchasingType = false;
	}

	public void vehicleBuyBtnClicked () {
		if (Constants.GetTotalCash () >= vehiclePriceList [Counter]) {
			purchasingPopUp.GetComponent <PurchasingPopUp> ().isPurchase = true;
		} else {
			purchasingPopUp.GetComponent <PurchasingPopUp> ().isPurchase = false;
		}
		purchasingPopUp.SetActive (true);
		purchasingPopUp.GetComponent <PurchasingPopUp> ().PurchasingType = true;
	}

	public void ArrowBtnClicked(string arrowName) {
		
		if(arrowName.Equals("Left"))
		{
			// Left from 0 wraps to the last index: with 6 vehicles, Counter becomes 6 and then 5.
			if (Counter == 0) {
				Counter = vehicleList.Length;
			}
			Counter--;
			ShowVehicle();
		}else 
		{
			// Right from the last index wraps to 0 by passing through -1.
			if (Counter == vehicleList.Length - 1) {
				Counter = -1;
			}
			Counter++;
			ShowVehicle();
		}
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
	}

	void InitCar () {
		int val = PlayerPrefs.GetInt ("SelectedVehicleColor", 0);
	}

	public void ColorClicked (int index) {
		// Reading material gives this renderer its own instance, so only the current body changes,
		// and only the texture is copied from the chosen material.
		vehicleBodyList [Counter].GetComponent<MeshRenderer> ().material.mainTexture = vehicleColorList [index].mainTexture;

		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
		SetSelectedVehicleColor (index);
	}

	public void DirectVehicleShow (int index) {
		Counter = index;
		ShowVehicle();
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
	}

	public void ContinueBtnClicked () {
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
		loadingPanel.SetActive (true);
		vehicleSelection_UI.SetActive (false);
	}

	public void WatchVideoGetEnergy () {
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
	}

	public void BackBtnPopUp () {
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
		MsgPopUp.SetActive (false);
		carsPanel.SetActive (true);
	}
		
	public void BackBtnClicked () {
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
		vehicleSelection_UI.SetActive (false);
		mainCam.SetActive (true);
		// Refreshes the menu's cash label, since purchases made here may have spent cash.
		FindObjectOfType<UIController> ().UpdateTotalCashUI ();
		print ("back btn clicked ");
	}

	public void UnlimitedEnergyClicked () {
		if (soundController != null) {
			soundController.ButtonSoundPlay();
		}
	}
	public void SetSelectedVehicle(int index) {
		PlayerPrefs.SetInt("SelectedVehicle", index);
	}
	public void SetSelectedVehicleColor(int index) {
		PlayerPrefs.SetInt("SelectedVehicleColor", index);
	}


}
