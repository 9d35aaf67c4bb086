using System;
using IAP.Events;
using IAP.Imp;
using MfUnity.Localization;

/// <summary>
/// Forwards purchases to the platform's store plugin; a failed purchase that was not cancelled is
/// shown to the player.
/// </summary>
public static class IAPManager
{
	private static IAP_Plugin _Plugin;

	private static IAP_Plugin Plugin
	{
		get
		{
			if (_Plugin == null)
			{
				_Plugin = new AndroidIAP();
				_Plugin.Initialize();
			}
			return _Plugin;
		}
	}

	public static void PurchaseProduct(IapItem item, Action<Purchase> onSuccess, Action<bool> onFailure)
	{
		Plugin.PurchaseProduct(item, onSuccess, cancelled =>
		{
			if (!cancelled)
			{
				App.Inst.SetManager.OpenSet<WarningPopup>(set => set.Ok(Loc.Get("home_ui__purchase_failure")));
			}
			onFailure(cancelled);
		});
	}

	public static void RestoreCompletedTransactions()
	{
		Plugin.RestoreCompletedTransactions(() =>
		{
			App.Inst.SetManager.OpenSet<WarningPopup>(set => set.Ok(Loc.Get("error_messages__restore_iap_error")));
		});
	}

	/// <summary>
	/// Empty while the store has no price for the product.
	/// </summary>
	public static string GetPurchasePrice(string productId)
	{
		return string.IsNullOrEmpty(productId) ? string.Empty : Plugin.GetLocalizedPrice(productId);
	}
}
