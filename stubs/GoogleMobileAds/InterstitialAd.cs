// Stand-in for the AdMob SDK's interstitial ad, as far as AdmobModule calls it: an ad that is
// loaded and then shown once. Nothing is fetched; Show prints one line.
using UnityEngine;

namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build () {
				return new AdRequest();
			}
		}
	}

	public class InterstitialAd {
		string adUnitId;
		bool loaded;

		public InterstitialAd (string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request) {
			loaded = true;
		}

		public bool IsLoaded () {
			return loaded;
		}

		public void Show () {
			Debug.Log("Interstitial ad " + adUnitId);
			loaded = false;
		}
	}
}
