using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Shows the banner and the interstitial through the ads SDK; the interstitial gets the game's
/// purchase handler.
/// </summary>
public class AdMobController : MonoBehaviour {
	public static AdMobController instansce;
	public string banner_id, interstitial_id;
	BannerView bannerView;
	public InterstitialAd interstitial;

	void Awake() {
		instansce = this;
		bannerView = new BannerView(banner_id);
		interstitial = new InterstitialAd(interstitial_id);
		interstitial.SetInAppPurchaseHandler(new GoogleMobileAdsDemoHandler());
	}

	public void ShowBanner() {
		bannerView.Show();
	}

	public void HideBanner() {
		bannerView.Hide();
	}

	public void ShowInterstitial() {
		interstitial.Show();
	}
}
