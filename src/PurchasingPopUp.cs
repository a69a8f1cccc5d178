using UnityEngine;

/// <summary>
/// VehicleSelection switches this pop-up on and then sets isPurchase (enough cash) and
/// PurchasingType (true: the shown vehicle, false: the picked colour), so both are read when the
/// confirm button is pressed. Without enough cash nothing is bought.
/// </summary>
public class PurchasingPopUp : MonoBehaviour {
	public bool isPurchase;
	public bool PurchasingType;
	private SoundController soundController;
	private VehicleSelection vehicleSelection;

	void Start () {
		soundController = FindObjectOfType<SoundController>();
		vehicleSelection = FindObjectOfType<VehicleSelection>();
	}

	public void YesBtnClicked () {
		if (soundController != null) {
			soundController.ButtonSoundPlay ();
		}
		if (isPurchase) {
			if (PurchasingType) {
				vehicleSelection.PurchaseActiveVehicle ();
			} else {
				vehicleSelection.PurchaseActiveColor ();
			}
		}
		gameObject.SetActive (false);
	}
}
