/*
 * Accepts in-app purchases only for the single test SKU listed, finishes each purchase result it
 * is handed, and returns null as its public key.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class GoogleMobileAdsDemoHandler : IInAppPurchaseHandler
{
	private readonly string[] validSkus = {
		"android.test.purchased"
	};

	public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
	{
		result.FinishPurchase();
	}

	public bool IsValidPurchase(string sku)
	{
		foreach (string validSku in this.validSkus)
		{
			if (sku == validSku)
			{
				return true;
			}
		}

		return false;
	}

	public string AndroidPublicKey
	{
		get
		{
			return null;
		}
	}
}
