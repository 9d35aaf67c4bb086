/*
 * Mirrors a player's private database node as a tree of child values and nested profile, rate-app
 * and history objects, and wraps the server calls that change that node. SetupChildren creates
 * every child, and the plain getters read those children, so the getters fail until it has run.
 * When new data arrives, OnNewDataForGameplay writes each shared DeckTemplate's unlock state from
 * OwnedDecks. Writes go through RESTWrapper, either as a single dummy value or as a dummy copy of
 * the whole object, or through web-service calls; most of them show a LoadingPopup that both
 * outcomes close.
 */
using System;
using System.Collections.Generic;


using UnityEngine;

using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.StaticData;
using MfUnity.Util;





using Firebase;
using Game;
using IAP.Events;
using IAP.Imp;
using Loc = MfUnity.Localization.Loc;
using MfApp = MfUnity.MfApp;
using Code.Game.Networking;


using Loot = Game.Services.Data.Loot;
using Core.Analytics;
using Core.Logging;


public class PlayerPrivateInstance : FirebaseClassObject
{
	/// <summary>
	/// Set name handed to this player's own Profile in SetupChildren, so that its picture loads
	/// select this set and switching away from it unloads the set's assets.
	/// </summary>
	private const string kFakeSetForPlayersOwnPicture = "[players_own_player_picture_fake_set]";

	/// <summary>
	/// Keys are deck row names; only the presence of a key is checked here, and the bool value is
	/// never read.
	/// </summary>
	public FirebaseSingleValueDictionary<bool> OwnedDecks;

	public PlayerProfileInstance Profile;
	public RateAppStatsInstance RateAppStats;
	public PlayerHistoryInstance History;
	public FirebaseSingleValue<string> JoinedGameFirebase;
	public FirebaseSingleValue<long> CoinsFirebase;
	public FirebaseSingleValue<long> CreatedTimeFirebase;
	public FirebaseSingleValue<long> BonusCollectedTimeFirebase;
	public FirebaseSingleValue<bool> RemoveAdsFirebase;
	public FirebaseSingleValue<string> OnboardingCompletedFireBase;
	public FirebaseSingleValue<string> DeviceIdFirebase;
	public FirebaseSingleValue<bool> IsSpenderFirebase;
	public FirebaseSingleValue<long> IAPAmountSpentFirebase;
	public FirebaseSingleValue<long> IAPCountFirebase;

	/// <summary>
	/// Each getter dereferences a child node, so it throws until SetupChildren has created that
	/// node.
	/// </summary>
	public string JoinedGame { get { return JoinedGameFirebase.Value; } }
	public long Coins { get { return CoinsFirebase.Value; } }
	public long CreatedTime { get { return CreatedTimeFirebase.Value; } }
	public long BonusCollectedTime { get { return BonusCollectedTimeFirebase.Value; } }
	public bool RemoveAds { get { return RemoveAdsFirebase.Value; } }
	public string OnboardingCompleted { get { return OnboardingCompletedFireBase.Value; } }
	public string DeviceId { get { return DeviceIdFirebase.Value; } }
	public bool IsSpender { get { return IsSpenderFirebase.Value; } }
	public long IAPAmountSpent { get { return IAPAmountSpentFirebase.Value; } }
	public long IAPCount { get { return IAPCountFirebase.Value; } }

	public PlayerPrivateInstance(bool isDummyObject, string pathWithName, string objectName)
		: base(isDummyObject, pathWithName, objectName)
	{
	}

	/// <summary>
	/// Builds a player's node path from "Users" and the ID; PlayerProfileInstance appends "Profile"
	/// to this path to reach the same profile child.
	/// </summary>
	public static string GetPathFromPlayerID(string playerId)
	{
		return RESTWrapper.CombinePath("Users", playerId);
	}

	public override void SetupChildren()
	{
		// Each string is the child's name under this object's path, so renaming one changes which
		// stored field is read and written.
		OwnedDecks = CreateChildObject<FirebaseSingleValueDictionary<bool>>("OwnedDecks");
		Profile = CreateChildObject<PlayerProfileInstance>("Profile");
		RateAppStats = CreateChildObject<RateAppStatsInstance>("RateAppStats");
		History = CreateChildObject<PlayerHistoryInstance>("History");
		JoinedGameFirebase = CreateChildObject<FirebaseSingleValue<string>>("JoinedGame");
		CoinsFirebase = CreateChildObject<FirebaseSingleValue<long>>("Coins");
		CreatedTimeFirebase = CreateChildObject<FirebaseSingleValue<long>>("CreatedTime");
		BonusCollectedTimeFirebase = CreateChildObject<FirebaseSingleValue<long>>("BonusCollectedTime");
		RemoveAdsFirebase = CreateChildObject<FirebaseSingleValue<bool>>("RemoveAds");
		OnboardingCompletedFireBase = CreateChildObject<FirebaseSingleValue<string>>("OnboardingCompleted");
		DeviceIdFirebase = CreateChildObject<FirebaseSingleValue<string>>("DeviceId");
		IsSpenderFirebase = CreateChildObject<FirebaseSingleValue<bool>>("IsSpender");
		IAPAmountSpentFirebase = CreateChildObject<FirebaseSingleValue<long>>("IAPAmountSpent");
		IAPCountFirebase = CreateChildObject<FirebaseSingleValue<long>>("IAPCount");

		// Must come after Profile is created above, because it calls into that child.
		Profile.SetFakeSetNameForPicture(kFakeSetForPlayersOwnPicture);
	}

	/// <summary>
	/// Runs after the base has applied new data, so OwnedDecks reflects the latest server state
	/// when the unlock flags are computed.
	/// </summary>
	public override void OnNewDataForGameplay()
	{
		base.OnNewDataForGameplay();
		for (int i = 0; i < GameData.DecksData.AllDecks.Count; i++)
		{
			DeckTemplate deck = GameData.DecksData.AllDecks[i];
			// A deck counts as unlocked when it is free (Cost 0 or less) or when its RowName is a
			// key in OwnedDecks. For example, Cost 0 is unlocked without ownership, while Cost 50
			// with no key is locked. This writes into the shared GameData list, so every reader of
			// IsUnlocked sees this player's result.
			deck.IsUnlocked = deck.Cost <= 0 || OwnedDecks.ContainsKey(deck.RowName);
		}
	}

	public override void OnListenerError(NetworkError error)
	{
		base.OnListenerError(error);
		MfLog.Error(LC.firebase, "PlayerPrivateInstance Listener error: {0}", error.Info);
		// Runs after the base handling, replacing the error's BodyMessage with the localized
		// general_error text.
		error.BodyMessage = Loc.Get("general_error");
	}

	/// <summary>
	/// Re-fetches this node from the server and then forwards either success or the NetworkError to
	/// the caller's callbacks.
	/// </summary>
	public void Sync(Action onSuccess, Action<NetworkError> onError)
	{
		RefreshDataFromServer("Sync", () =>
		{
			onSuccess.SafeInvoke();
		}, error =>
		{
			onError.SafeInvoke(error);
		});
	}

	public bool CanCollectLoginBonus()
	{
		// No bonus is available until a full day (86400 s) has passed since account creation. For
		// example, with CreatedTime 1000 this returns false while now is 87400 or less.
		long loginBonusesStartingTime = CreatedTime + 24 * 60 * 60;
		if (App.Inst.EpochTimeInSeconds() <= loginBonusesStartingTime)
		{
			return false;
		}

		// The next reset is midnight of the collection day plus LoginBonusResetTime, moved one day
		// later if that falls before the collection moment. With a 06:00 reset, a bonus collected
		// at 09:30 gives a next reset of 06:00 the following day, and one collected at 04:00 gives
		// 06:00 the same day.
		DateTime bonusCollectionTime = MfApp.Epoch.AddSeconds(BonusCollectedTime);
		DateTime nextBonusResetTime = bonusCollectionTime.Date.Add(GameData.GamePropertyData.LoginBonusResetTime);
		if (nextBonusResetTime < bonusCollectionTime)
		{
			nextBonusResetTime = nextBonusResetTime.AddDays(1);
		}
		DateTime currentTime = App.Inst.EpochTimeAsDateTime();
		// The comparison is strict, so a current time exactly at the reset moment still returns
		// false.
		return currentTime > nextBonusResetTime;
	}

	public void CollectNormalLoginBonus()
	{
		// Eligibility is checked locally first; an ineligible call asserts and never reaches the
		// server.
		if (!CanCollectLoginBonus())
		{
			Core.Diagnostics.Assert.Never(LC.firebase, "Tried to collect normal login bonus when login bonus are not available");
			return;
		}
		LoadingPopup progressWindow = LoadingPopup.Create();
		// This method changes no local fields; on success it only records analytics and closes the
		// popup.
		MfWebServices.RedeemBonus(BonusTypes.LoginBonus, () =>
		{
			// Reports the first amount in the normal_login_bonus loot list; indexing [0] throws if
			// that list is empty.
			PsychAnalytics.TrackLoginCoinsCollected(GameData.LootData.GetLootList("normal_login_bonus")[0].Amount.ToString(), "false");
			progressWindow.Close();
		},

		error =>
		{
			progressWindow.Close();
			// The failure path only sets the localized message on the error object and shows
			// nothing itself.
			error.BodyMessage = Loc.Get("error_messages__login_bonus_collection_failure");
		});
	}

	/// <summary>
	/// Follows the same flow as CollectNormalLoginBonus, but redeems the video bonus type, reports
	/// the video_login_bonus amount and uses its own error message key.
	/// </summary>
	public void CollectVideoLoginBonus()
	{
		if (!CanCollectLoginBonus())
		{
			Core.Diagnostics.Assert.Never(LC.firebase, "Tried to collect video login bonus when login bonus are not available");
			return;
		}

		LoadingPopup progressWindow = LoadingPopup.Create();
		MfWebServices.RedeemBonus(BonusTypes.VideoBonus, () =>
		{
			PsychAnalytics.TrackLoginCoinsCollected(GameData.LootData.GetLootList("video_login_bonus")[0].Amount.ToString(), "false");
			progressWindow.Close();
		},

		error =>
		{
			progressWindow.Close();
			error.BodyMessage = Loc.Get("error_messages__login_video_bonus_collectionfailure");
		});
	}

	public void BuyDeckWithCoins(DeckTemplate deck)
	{
		// Compares the cost with Player.PlayerPrivateInstance.Coins and opens a warning without
		// any server call when the balance is short. An equal cost and balance, such as 100 and
		// 100, passes the check.
		if (deck.Cost > Player.PlayerPrivateInstance.Coins)
		{
			App.Inst.SetManager.OpenSet<WarningPopup>(ws => ws.Ok(Loc.Get("error_messages__not_enough_coins")));
			return;
		}

		LoadingPopup progressWindow = LoadingPopup.Create();

		// Nothing local changes here; IsUnlocked is recomputed only in OnNewDataForGameplay, from
		// OwnedDecks.
		MfWebServices.BuyDeckWithCoins(deck.RowName, () =>
		{
			PsychAnalytics.TrackPurchaseDeckWithCoins(deck.RowName, deck.Cost.ToString());
			progressWindow.Close();
		},

		networkError =>
		{
			progressWindow.Close();
			networkError.BodyMessage = Loc.Get("home_ui__purchase_failure");
		});
	}

	public void BuyDeckWithCash(DeckTemplate deck)
	{
		LoadingPopup progressWindow = LoadingPopup.Create();
		// The IAP item is looked up by the deck's row name. A cancellation closes the popup
		// silently, and any other failure also logs an error.
		IAPManager.PurchaseProduct(GameData.IapData.GetIapItemByRowName(deck.RowName), purchase =>
		{
			progressWindow.Close();
			App.Inst.SetManager.OpenSet<WarningPopup>(set => set.Ok(Loc.Get("popup_ui__purchase_success")));
		},
		cancelled =>
		{
			progressWindow.Close();
			if(!cancelled)
			{
				Debug.LogError("Error purchasing deck");
			}
		});
	}

	public void SetJoinedGame(string gamePublicCode, Action onSuccess, Action<NetworkError> onError)
	{
		// The new code travels in a detached dummy value, while the live JoinedGame child is
		// passed as the target to overwrite.
		FirebaseSingleValue<string> newJoinedGame = CoreFirebaseObject.CreateDummyObject<FirebaseSingleValue<string>>();
		newJoinedGame.SetDummyValue(gamePublicCode);

		LoadingPopup progressWindow = LoadingPopup.Create();

		RESTWrapper.OverrideData(
			"Set_Joined_Game",
			JoinedGameFirebase,
			newJoinedGame,
			() =>
		{
			progressWindow.Close();
			onSuccess.SafeInvoke();
		},
		error =>
		{
			progressWindow.Close();
			onError.SafeInvoke(error);
		});
	}

	public void ClearJoinedGame()
	{
		// Asserts and returns when no game is joined. There are no caller callbacks, so the result
		// is observable only through the data.
		if (string.IsNullOrEmpty(JoinedGame))
		{
			Core.Diagnostics.Assert.Never(LC.firebase, "Tried to ClearJoinedGame where there isnt one");
			return;
		}

		LoadingPopup progressWindow = LoadingPopup.Create();

		RESTWrapper.RemoveData("Clear_Joined_Game", JoinedGameFirebase, () =>
			{
				progressWindow.Close();
			},
			error =>
			{
				// The failure is consumed and only the popup is closed.
				error.Consume();
				progressWindow.Close();
			});
	}

	public void SetOnboardingCompleted(string onboardingCompleted, Action onSuccess, Action<NetworkError> onError)
	{
		// Follows the same overwrite pattern as SetJoinedGame, aimed at the OnboardingCompleted
		// child.
		FirebaseSingleValue<string> onboardingCompletedDummy = CoreFirebaseObject.CreateDummyObject<FirebaseSingleValue<string>>();
		onboardingCompletedDummy.SetDummyValue(onboardingCompleted);

		LoadingPopup progressWindow = LoadingPopup.Create();

		RESTWrapper.OverrideData(
			"Set_Onboarding_Completed",
			OnboardingCompletedFireBase,
			onboardingCompletedDummy,
			() =>
		{
			progressWindow.Close();
			onSuccess.SafeInvoke();
		},
		error =>
		{
			progressWindow.Close();
			onError.SafeInvoke(error);
		});
	}

	public void TempGrantLoot(string nameForLogging, string lootListName, Action<PlayerPrivateInstance> additionalModifications,
		Action onSuccess, Action<NetworkError> onError)
	{
		// The dummy player carries only the fields to change, and is then patched onto this node
		// in one request.
		PlayerPrivateInstance playerPlaceHolder = CoreFirebaseObject.CreateDummyObject<PlayerPrivateInstance>();

		// The patch may replace the whole dictionary, so the current OwnedDecks are copied in
		// first so that decks already owned are kept.
		playerPlaceHolder.OwnedDecks.IsOkToOverrideInPatch = true;
		playerPlaceHolder.OwnedDecks.AddDummyValue(OwnedDecks);

		List<Loot> allLootToGive = GameData.LootData.GetLootList(lootListName);
		// Coin loot accumulates from the current balance. For example, Coins 200 with coin loot of
		// 50 and 25 sends 275. If the list has no coin entries, the dummy's coins value is never
		// set.
		long coins = Coins;

		for (int i = 0; i < allLootToGive.Count; i++)
		{
			Loot loot = allLootToGive[i];

			switch (loot.LootType)
			{
				case LootTypes.Coins:
					coins += loot.Amount;
					playerPlaceHolder.CoinsFirebase.SetDummyValue(coins);
					break;
				case LootTypes.Decks:
					playerPlaceHolder.OwnedDecks.AddDummyValue(loot.LootName, true);
					break;
				default:
					// An unsupported loot type is asserted and skipped, while the rest of the list
					// is still applied.
					Core.Diagnostics.Assert.Never(LC.firebase, "GrantLoot not defined for LootType: {0}", loot.LootType);
					break;
			}
		}

		// Lets the caller add further changes to the dummy before sending. It is invoked directly,
		// so it must not be null.
		additionalModifications(playerPlaceHolder);
		RESTWrapper.Patch(nameForLogging, this, playerPlaceHolder, onSuccess, onError);
	}
}
