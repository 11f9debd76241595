/*
 * Starts a fresh game, shows the interstitial, and checks that only the purchased test SKU
 * finishes and is recorded.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	[Fact]
	public void The_handler_AdMobController_hands_to_the_interstitial_finishes_only_its_valid_SKU()
	{
		Play.Fresh();
		Engine.Run(1);
		InterstitialAd ad = AdMobController.instansce.interstitial;
		AdMobController.instansce.ShowInterstitial();
		Assert.Empty(ad.purchases);

		// The canceled SKU yields null and records nothing, so Single below counts only the
		// purchased one.
		Assert.Null(ad.Purchase("android.test.canceled"));
		Assert.True(ad.Purchase("android.test.purchased").finished);
		Assert.Single(ad.purchases);
	}
}
