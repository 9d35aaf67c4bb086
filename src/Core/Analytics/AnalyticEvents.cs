/*
 * Lists the analytics events the game reports, covering account creation, login, onboarding,
 * purchases, decks, hosting and joining games, rounds, leaving or kicks, profile edits, ads, login
 * rewards, ratings and button taps.
 */
using UnityEngine;

namespace Core.Analytics
{
	/// <summary>
	/// Analytic events. This order dependency is important.
	/// </summary>
	public enum AnalyticEvents
	{
		/// <summary>
		/// Members take implicit values from zero in declaration order, so inserting one shifts
		/// every later value.
		/// </summary>
		PlayerCreated,
		PlayerLogin,
		FirstVideoStart,
		FirstVideoComplete,
		PlayerAskedToSetName,
		SetName,
		SecondVideoStart,
		SecondVideo,
		ShowFirstPopup,
		ShowSecondPopup,
		ShowThirdPopup,
		OnboardingComplete,
		MakePurchase,
		PurchaseDeckWithCoins,
		DeckSelected,
		TapHostGame,
		TapJoinGame,
		SucceedInJoiningAGame,
		JoinGameFailure,
		AddNorsavan,
		GameStart,
		RoundStart,
		AnswerSet,
		AnswerSelected,
		RoundComplete,
		DeckSwitched,
		PlayerReadysUp,
		PlayerLeavesGame,
		PlayerGetsKicked,
		GameEndsFromRounds,
		GameCancelled,
		ChangeProfileImage,
		ChangePsychFace,
		ChangeName,
		PassiveAdTapped,
		LoginCoinsCollected,
		LoginVideoWatched,
		RateThisApp,
		ButtonTaps
	}
}
