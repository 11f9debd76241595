// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a banner and an interstitial that
// report on standard output when shown or hidden. Unpaid: no purchase ever happens by itself; only a
// test's own call to Purchase hands one to the interstitial's purchase handler.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public interface IInAppPurchaseResult
	{
		void FinishPurchase();
	}

	public interface IInAppPurchaseHandler
	{
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);
		bool IsValidPurchase(string sku);
		string AndroidPublicKey { get; }
	}

	public class InAppPurchaseResult : IInAppPurchaseResult
	{
		public readonly string sku;
		public bool finished;
		public InAppPurchaseResult(string sku) { this.sku = sku; }
		public void FinishPurchase() { finished = true; }
	}

	public class BannerView
	{
		public BannerView(string adUnitId) { }
		public void Show() { Engine.Report("banner shown"); }
		public void Hide() { Engine.Report("banner hidden"); }
	}

	public class InterstitialAd
	{
		IInAppPurchaseHandler handler;
		public readonly List<InAppPurchaseResult> purchases = new List<InAppPurchaseResult>();

		public InterstitialAd(string adUnitId) { }
		public void SetInAppPurchaseHandler(IInAppPurchaseHandler handler) { this.handler = handler; }
		public void Show() { Engine.Report("interstitial shown"); }

		/// <summary>A test's own purchase of that SKU, handed to the handler when it accepts the SKU.</summary>
		public InAppPurchaseResult Purchase(string sku)
		{
			if (handler == null || !handler.IsValidPurchase(sku)) return null;
			var result = new InAppPurchaseResult(sku);
			purchases.Add(result);
			handler.OnInAppPurchaseFinished(result);
			return result;
		}
	}
}
