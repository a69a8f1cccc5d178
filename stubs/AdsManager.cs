// Stand-in for the game's ad service, which these scripts call but do not hold: it shows no ad
// and prints the name of each call.
using UnityEngine;

public class AdsManager : MonoBehaviour {
	public static AdsManager Instance;

	void Awake () {
		Instance = this;
	}

	public void OnLoadingGameplay () {
		print ("Ads: OnLoadingGameplay");
	}

	public void HideBanner () {
		print ("Ads: HideBanner");
	}

	public void OnSettings () {
		print ("Ads: OnSettings");
	}

	public void OnExit () {
		print ("Ads: OnExit");
	}
}
