/*
 * Tracks whether the player has rated the app and when the rate prompt was last dismissed, and
 * decides whether to show the prompt. Each setter overwrites one child value on the server behind
 * a LoadingPopup. ShouldShowRateApp combines the stored values with the account creation time and
 * a configured wait.
 */
using System;
using Firebase;
using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using UnityEngine;
using MfUnity.Util;
using IAP;
using Core.Diagnostics;
using Core.Logging;
using Game;
using IAP.Events;
using IAP.Imp;
using Loc = MfUnity.Localization.Loc;
using Core.Util;
using MfApp = MfUnity.MfApp;

using Code.Game.Networking;

public class RateAppStatsInstance : FirebaseClassObject
{
	public FirebaseSingleValue<bool> DidRateAppFirebase;
	public FirebaseSingleValue<long> LastPopupDismissedTimeFirebase;

	public bool DidRateApp { get { return DidRateAppFirebase.Value; } }
	public long LastPopupDismissedTime { get { return LastPopupDismissedTimeFirebase.Value; } }

	public RateAppStatsInstance(bool isDummyObject, string pathWithName, string objectName) :
		base(isDummyObject, pathWithName, objectName)
	{
	}

	public override void SetupChildren()
	{
		DidRateAppFirebase = CreateChildObject<FirebaseSingleValue<bool>>("DidRateApp");
		LastPopupDismissedTimeFirebase = CreateChildObject<FirebaseSingleValue<long>>("LastPopupDismissedTime");
	}

	public void SetDidRateApp()
	{
		FirebaseSingleValue<bool> newDidRateAppDummy = CoreFirebaseObject.CreateDummyObject<FirebaseSingleValue<bool>>();
		newDidRateAppDummy.SetDummyValue(true);

		LoadingPopup progressWindow = LoadingPopup.Create();

		RESTWrapper.OverrideData(
			"Set_Did_Rate_App",
			DidRateAppFirebase,
			newDidRateAppDummy,
			() =>
			{
				progressWindow.Close();
			},
			error =>
			{
				progressWindow.Close();
				// The failure only sets BodyMessage; nothing else is reported to the caller.
				error.BodyMessage = Loc.Get("Failed to rate app");
			});
	}

	public void SetLastPopupDismissedTime()
	{
		FirebaseSingleValue<long> newRateAppDismissedTimeDummy = CoreFirebaseObject.CreateDummyObject<FirebaseSingleValue<long>>();
		// The current epoch seconds are rounded up to a whole second before being stored as a
		// long.
		newRateAppDismissedTimeDummy.SetDummyValue((long) Math.Ceiling(App.Inst.EpochTimeInSeconds()));
		LoadingPopup progressWindow = LoadingPopup.Create();

		RESTWrapper.OverrideData(
			"Set_Last_Popup_Dismissed_Time",
			LastPopupDismissedTimeFirebase,
			newRateAppDismissedTimeDummy,
			() =>
			{
				progressWindow.Close();
			},
			error =>
			{
				progressWindow.Close();
				error.BodyMessage = Loc.Get("Failed to dismiss rate app");
			});
	}

	public bool ShouldShowRateApp()
	{
		// Once the player has rated, the prompt never shows, whatever the timestamps say.
		if(DidRateApp)
		{
			return false;
		}
		
		// The wait counts from the later of the last dismissal and account creation. For example,
		// created 1000, dismissed 5000 and a wait of 3600 show the prompt once now passes 8600. A
		// dismissal time of 0 loses to the creation time.
		long lastTime = Math.Max(LastPopupDismissedTime, Player.PlayerPrivateInstance.CreatedTime) + GameData.GamePropertyData.RateAppPopupWaitDuration;

		return lastTime < App.Inst.EpochTimeInSeconds();
	}
}
