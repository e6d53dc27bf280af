// Stand-in for the game's UnityAdsController, its script over the Unity Ads service (not rebuilt here):
// no ad is fetched or shown; each request only adds a notice for the start to print.
// It never sets Data.sd.etc[24] (the save's "no ads" flag); the game's own checks of it stay as they are.
using UnityEngine;

public class UnityAdsController : MonoBehaviour {

	// the cat-medal quest (ListController) asks for an ad; its reward does not wait for it
	public void ShowUnityAds() {
		Application.notices.Add("ad shown (Unity Ads stand-in)");
	}

	// an inn stay (EventRoot.InnEvent) asks for an interstitial by setting Data.Interstitial to 1
	void Update() {
		if (Data.Interstitial == 1) {
			Application.notices.Add("interstitial ad shown (Unity Ads stand-in)");
			Data.Interstitial = 0;
		}
	}
}
