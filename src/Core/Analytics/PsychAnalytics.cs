/*
 * Turns each game event into a name and a dictionary of string parameters and hands both to
 * MfAnalyticsGlue.LogEvent. The public methods only fix the event and its parameter names. Track
 * builds the dictionary from alternating names and values. TrackGame first puts the shared game
 * parameters in front, naming each value by its position in GameParameters, then calls Track. The
 * event name sent is the enum member's name.
 */
using System.Collections.Generic;
using MfUnity.ThirdParty.Analytics;

namespace Core.Analytics
{
	/// <summary>
	/// Sends the game's analytic events, each with its named parameters, to the analytics back end.
	/// </summary>
	public static class PsychAnalytics
	{
		/// <summary>
		/// The order here binds TrackGame's callers: the i-th game value a caller passes is sent
		/// under the i-th name here. Callers must list their values in exactly this order, and a
		/// caller with six values sends only deckName through maxRounds.
		/// </summary>
		private static readonly string[] GameParameters = { "deckName", "isUnlocked", "hostId", "startTime", "numPlayers", "maxRounds", "currentRound", "askNorsavanOn" };

		/// <summary>
		/// Names and values alternate: name, value, name, value...
		/// </summary>
		private static void Track(AnalyticEvents analyticEvent, params string[] namesAndValues)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			// A trailing name without a value is dropped, because the loop needs both i and i + 1;
			// for example ("a", "1", "b") gives only a = 1. With no arguments the event is sent
			// with an empty dictionary.
			for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
			{
				// A repeated name keeps its last value instead of throwing, since the indexer
				// overwrites.
				parameters[namesAndValues[i]] = namesAndValues[i + 1];
			}
			// The event is sent under its enum member's name, so AnalyticEvents.TapJoinGame goes
			// out as "TapJoinGame".
			MfAnalyticsGlue.LogEvent(analyticEvent.ToString(), parameters);
		}

		/// <summary>
		/// The game's parameters (GameParameters, in order) followed by the event's own.
		/// </summary>
		private static void TrackGame(AnalyticEvents analyticEvent, string[] gameValues, params string[] namesAndValues)
		{
			List<string> all = new List<string>();
			// gameValues must not be longer than GameParameters' eight names, or GameParameters[i]
			// throws. For six values, as in SucceedInJoiningAGame, the list becomes deckName,
			// value, and so on through maxRounds, value.
			for (int i = 0; i < gameValues.Length; i++)
			{
				all.Add(GameParameters[i]);
				all.Add(gameValues[i]);
			}
			// The event's own pairs come after the game's, so if a name were repeated, Track would
			// keep the event's value.
			all.AddRange(namesAndValues);
			Track(analyticEvent, all.ToArray());
		}

		/// <summary>
		/// Each onboarding step is its own event and carries no parameters; PsychOnboarding chooses
		/// which event.
		/// </summary>
		public static void TrackOnboardingStep(AnalyticEvents step)
		{
			Track(step);
		}

		public static void TrackTapJoinGame() { Track(AnalyticEvents.TapJoinGame); }
		public static void TrackPlayerLogin(string osVersion) { Track(AnalyticEvents.PlayerLogin, "osVersion", osVersion); }
		public static void TrackButtonTaps(string button) { Track(AnalyticEvents.ButtonTaps, "button", button); }
		public static void TrackJoinGameFailure(string reason) { Track(AnalyticEvents.JoinGameFailure, "reason", reason); }
		public static void TrackDeckSelected(string deckName, string isUnlocked) { Track(AnalyticEvents.DeckSelected, "deckName", deckName, "isUnlocked", isUnlocked); }
		public static void TrackTapHostGame(string deckName, string isUnlocked) { Track(AnalyticEvents.TapHostGame, "deckName", deckName, "isUnlocked", isUnlocked); }
		public static void TrackChangeName(string newName, string oldName) { Track(AnalyticEvents.ChangeName, "newName", newName, "oldName", oldName); }
		public static void TrackChangeProfileImage(string pictureUrl, string firstPic) { Track(AnalyticEvents.ChangeProfileImage, "pictureUrl", pictureUrl, "firstPic", firstPic); }
		public static void TrackLoginCoinsCollected(string amount, string watchedVideo) { Track(AnalyticEvents.LoginCoinsCollected, "amount", amount, "watchedVideo", watchedVideo); }
		public static void TrackPurchaseDeckWithCoins(string deckName, string cost) { Track(AnalyticEvents.PurchaseDeckWithCoins, "deckName", deckName, "cost", cost); }
		public static void TrackRateThisApp(string rating, string destination) { Track(AnalyticEvents.RateThisApp, "rating", rating, "destination", destination); }

		public static void TrackSucceedInJoiningAGame(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds)
		{
			// Only six values, so currentRound and askNorsavanOn are not sent with a join.
			TrackGame(AnalyticEvents.SucceedInJoiningAGame, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds });
		}

		public static void TrackGameCancelled(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound)
		{
			TrackGame(AnalyticEvents.GameCancelled, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound });
		}

		public static void TrackPlayerLeavesGame(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn)
		{
			TrackGame(AnalyticEvents.PlayerLeavesGame, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound, askNorsavanOn });
		}

		public static void TrackAnswerSet(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn)
		{
			TrackGame(AnalyticEvents.AnswerSet, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound, askNorsavanOn });
		}

		public static void TrackAnswerSelected(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn)
		{
			TrackGame(AnalyticEvents.AnswerSelected, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound, askNorsavanOn });
		}

		public static void TrackPlayerReadysUp(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn)
		{
			TrackGame(AnalyticEvents.PlayerReadysUp, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound, askNorsavanOn });
		}

		public static void TrackGameEndsFromRounds(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string playerScore, string scoresJson)
		{
			// Only the first six game parameters are sent here, with the two score pairs after
			// them as the event's own.
			TrackGame(AnalyticEvents.GameEndsFromRounds, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds }, "playerScore", playerScore, "scoresJson", scoresJson);
		}

		public static void TrackRoundStart(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn, string questionNumber)
		{
			// questionNumber is appended after the eight game pairs.
			TrackGame(AnalyticEvents.RoundStart, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound, askNorsavanOn }, "questionNumber", questionNumber);
		}

		public static void TrackDeckSwitched(string newDeckName, string selectedDeckName, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn, string prevDeckName)
		{
			// Calls Track directly because its first two names, newDeckName and selectedDeckName,
			// differ from GameParameters' deckName and isUnlocked, so TrackGame's positional
			// naming would mislabel them.
			Track(AnalyticEvents.DeckSwitched, "newDeckName", newDeckName, "selectedDeckName", selectedDeckName, "hostId", hostId, "startTime", startTime,
				"numPlayers", numPlayers, "maxRounds", maxRounds, "currentRound", currentRound, "askNorsavanOn", askNorsavanOn, "prevDeckName", prevDeckName);
		}

		public static void TrackPlayerGetsKicked(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn, string kickedPlayerId)
		{
			TrackGame(AnalyticEvents.PlayerGetsKicked, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound, askNorsavanOn }, "kickedPlayerId", kickedPlayerId);
		}

		public static void TrackRoundComplete(string deckName, string isUnlocked, string hostId, string startTime, string numPlayers, string maxRounds, string currentRound, string askNorsavanOn, string answerType, string playerScore, string scoresJson)
		{
			// Eight game values and then three event pairs make 22 strings, sent as 11 parameters.
			TrackGame(AnalyticEvents.RoundComplete, new[] { deckName, isUnlocked, hostId, startTime, numPlayers, maxRounds, currentRound, askNorsavanOn }, "answerType", answerType, "playerScore", playerScore, "scoresJson", scoresJson);
		}
	}
}
