/*
 * Buys a product through Billing, but counts it as paid only after MfWebServices.RedeemIAPAndroid
 * accepts the store's purchase data and signature. A store failure, a refused receipt and a
 * network error all end in OnFailure(false). IAPManager reads false as not cancelled, so it shows
 * its purchase-failure popup. Restoring sends every purchase the store still lists to the server
 * again, and the price and availability queries read Billing directly.
 */
using System;
using AndroidStore;
using Code.Game.Networking;
using Firebase;
using IAP.Events;
using UnityEngine;

namespace IAP.Imp
{
	/// <summary>
	/// Purchases through the phone's store; a paid purchase counts once the game's server has
	/// validated its receipt.
	/// </summary>
	public class AndroidIAP : IAP_Plugin
	{
		public void Initialize()
		{
			Debug.Log("IAP: store billing " + (Billing.BillingSupported ? "supported" : "not supported"));
		}

		public bool CanMakePayments()
		{
			return Billing.BillingSupported;
		}

		public void PurchaseProduct(IapItem templateData, Action<Purchase> OnSuccess, Action<bool> OnFailure)
		{
			// A null item fails at once, without opening the store.
			if (templateData == null)
			{
				OnFailure(false);
				return;
			}
			Billing.Purchase(templateData.ProductId, (purchaseJson, signature) =>
			{
				MfWebServices.RedeemIAPAndroid(signature, purchaseJson, () => OnSuccess(new Purchase(templateData)),
					response =>
					{
						Debug.LogWarning("IAP: receipt refused: " + response.Type);
						OnFailure(false);
					},
					error =>
					{
						error.Consume();
						OnFailure(false);
					});
			}, reason =>
			{
				Debug.LogWarning("IAP: purchase failed: " + reason);
				OnFailure(false);
			});
		}

		/// <summary>
		/// Each purchase that the store still has is redeemed again.
		/// </summary>
		public void RestoreCompletedTransactions(Action OnFailure)
		{
			Billing.QueryPurchases(purchases =>
			{
				foreach (string purchaseJson in purchases)
				{
					// No signature or success callback is passed. Each purchase that is refused or
					// hits a network error calls OnFailure on its own, so several failing
					// purchases open several popups through IAPManager.
					MfWebServices.RedeemIAPAndroid(null, purchaseJson, null, response => OnFailure(), (NetworkError error) =>
					{
						error.Consume();
						OnFailure();
					});
				}
			});
		}

		public string GetLocalizedPrice(string productID)
		{
			return Billing.GetPrice(productID) ?? string.Empty;
		}

		public double GetPriceAmount(string productID)
		{
			double price;
			// The store's price text is parsed as a plain number, so text such as "$0.99" or a
			// missing (null) price gives 0.
			return double.TryParse(Billing.GetPrice(productID), out price) ? price : 0;
		}

		public bool ProductsInfoIsAvailable()
		{
			return Billing.HasProductInfo;
		}
	}
}
