using UnityEngine;

/// <summary>
/// The game's stored settings and totals. "music" and "sound" store 0 for on and 1 for off, so a
/// missing key reads as on.
/// </summary>
public class Constants {

	public static bool isMusicOn () {
		return PlayerPrefs.GetInt ("music") == 0;
	}

	public static bool isSoundOn () {
		return PlayerPrefs.GetInt ("sound") == 0;
	}

	public static void setMusic (int val) {
		PlayerPrefs.SetInt ("music", val);
	}

	public static void setSound (int val) {
		PlayerPrefs.SetInt ("sound", val);
	}

	public static string GetVehicleControl () {
		return PlayerPrefs.GetString ("VehicleControl");
	}

	public static void SetVehicleControl (string val) {
		PlayerPrefs.SetString ("VehicleControl", val);
	}

	public static int GetTotalCash () {
		return PlayerPrefs.GetInt ("TotalCash");
	}

	public static void ConsumeTotalCash (int val) {
		PlayerPrefs.SetInt ("TotalCash", GetTotalCash () - val);
	}

	public static int GetTotalScore () {
		return PlayerPrefs.GetInt ("TotalScore");
	}
}
