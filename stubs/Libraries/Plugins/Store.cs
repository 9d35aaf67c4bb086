// Stands in for the phone's app store (in-app billing). It answers unpaid: a purchase fails as not
// paid, a restore finds nothing, and no product has a price. Only a test's own call may set
// AnswersPaid; nothing in the program, its settings or its start does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidStore
{
	public static class Billing
	{
		public static bool AnswersPaid;

		public static bool BillingSupported { get { return true; } }

		public static bool HasProductInfo { get { return false; } }

		/// <summary>No product information is available: null.</summary>
		public static string GetPrice(string productId)
		{
			return null;
		}

		/// <summary>Calls onPaid with the purchase's JSON and signature, or onFailed with the reason.</summary>
		public static void Purchase(string productId, Action<string, string> onPaid, Action<string> onFailed)
		{
			Debug.Log("Store: purchase of " + productId + (AnswersPaid ? " paid" : " not paid"));
			bool paid = AnswersPaid;
			EngineHost.Post(() =>
			{
				if (paid)
					onPaid("{\"productId\":\"" + productId + "\",\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}", "stand-in-signature");
				else
					onFailed("Payment was not made");
			});
		}

		/// <summary>The JSON of each purchase that the store has for this account: none.</summary>
		public static void QueryPurchases(Action<List<string>> onResult)
		{
			EngineHost.Post(() => onResult(new List<string>()));
		}
	}
}
