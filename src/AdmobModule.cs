using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps one interstitial ad loaded and shows it when asked.
/// </summary>
public class AdmobModule : MonoBehaviour {

	public static AdmobModule instance;

	public string adUnitId;

	InterstitialAd interstitial;

	// Use this for initialization
	void Start () {
		instance = this;

		RequestInterstitial();
	}

	void RequestInterstitial () {
		interstitial = new InterstitialAd(adUnitId);
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public void ShowAd () {
		if (interstitial.IsLoaded()) {
			interstitial.Show();
		}

		// A shown interstitial can't be shown again, so the next one loads now.
		RequestInterstitial();
	}
}
