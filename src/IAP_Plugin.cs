/*
 * Contract for a platform in-app purchase backend: setup, payment availability, purchases with
 * callbacks, restores and product price lookups.
 */
using UnityEngine;
using System;
using IAP.Events;
using Core.Analytics;

public interface IAP_Plugin
{
	void Initialize();
	bool CanMakePayments();
	void PurchaseProduct(IapItem templateData, Action<Purchase> OnSuccess, Action<bool> OnFailure);
	void RestoreCompletedTransactions(Action OnFailure);
	string GetLocalizedPrice(string productID);
	double GetPriceAmount(string productID);
	bool ProductsInfoIsAvailable();
}
