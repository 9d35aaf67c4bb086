/*
 * Holds one round's shared state as Firebase-backed children: the question and Norsavan answer
 * numbers, the deck name, the round's selected player, each player's entered answer, each player's
 * chosen option and each player's ready flag. SetupChildren binds those children by key. The read
 * helpers then build the selectable options, scores, correct players and psyched players from the
 * selection dictionary and the selected player. Each of the three write methods builds a dummy
 * dictionary holding only the local player's entry, patches it into the matching child, and shows
 * a loading popup until the request succeeds or fails.
 */
using System.Collections.Generic;
using System.Text;

using Core.Logging;
using Firebase;
using MfUnity.Extensions;
using MfUnity.Localization;

/// <summary>
/// One answer a player can pick. In the options built by GetAllSelectableOptions, CorrectAnswer and
/// Norsavan options have a null AnswerKey, and only OtherPlayer options carry a key.
/// </summary>
public struct AnswerOption
{
	public AnswerTypes AnswerType;
	public string Answer;
	/// <summary>
	/// Will be the owners playerID for PlayerEntered answers.
	/// </summary>
	public string AnswerKey;

	public AnswerOption(AnswerTypes answerType, string answer, string answerKey = null)
	{
		AnswerType = answerType;
		Answer = answer;
		AnswerKey = answerKey;
	}
}

public class GameRoundInstance : FirebaseClassObject
{
	/// <summary>
	/// These point values are applied in GetScoresForRound: the guesser gets the larger value for a
	/// correct pick, and the author of a chosen entry gets the smaller one.
	/// </summary>
	public const int kPointsForCorrectAnswer = 2;
	public const int kPointsForSuccessfulPsych = 1;

	public FirebaseSingleValue<long>	QuestionNumberFirebase;
	public FirebaseSingleValue<long>	NorsavanAnswerNumberFirebase;
	/// <summary>
	/// PlayerId
	/// </summary>
	public FirebaseSingleValue<string>	SelectedPlayerForRoundFirebase;
	public FirebaseSingleValue<string>	DeckNameFirebase;

	public FirebaseSingleValueDictionary<string>			PlayerEnteredOptionList;
	/// <summary>
	/// Key: playerId. Can contain more selections than players in game if players drop.
	/// </summary>
	public FirebaseObjectDictionary<PlayerSelectedOptionInstance> PlayerSelectedOptionsList;
	public FirebaseSingleValueDictionary<bool>				PlayersReadyForNextRound;

	private DeckTemplate _DeckTemplate;

	public GameRoundInstance(bool isDummyObject, string pathWithName, string objectName) : base(isDummyObject, pathWithName, objectName)
	{
	}

	public long	QuestionNumber				{ get { return QuestionNumberFirebase.Value; } }
	/// <summary>
	/// Any number above zero turns the Norsavan option on. The same number also picks which
	/// Norsavan answer the deck returns in GetAllSelectableOptions.
	/// </summary>
	public bool	IsAskNorsavanOn				{ get { return NorsavanAnswerNumber > 0; } }
	public long	NorsavanAnswerNumber			{ get { return NorsavanAnswerNumberFirebase.Value; } }
	public string DeckName					{ get { return DeckNameFirebase.Value; } }

	public DeckTemplate DeckTemplate
	{
		get
		{
			// If we have a decktemplate, and it doesn't match our current decktemplate name, we have an old template, reset it
			if (_DeckTemplate == null || _DeckTemplate.RowName != DeckName)
			{
				_DeckTemplate = GameData.DecksData.AllDecks.Find(deck => deck.RowName == DeckName);
			}

			// If no deck has a matching name, Find returns null, the assert fires and null is
			// returned. The cache stays null, so the next access searches again.
			Core.Diagnostics.Assert.IsNotNull(_DeckTemplate, LC.Data, "Failed to find DeckTemplate. Deck name: {0}", DeckName);

			return _DeckTemplate;
		}
	}

	/// <summary>
	/// Each key names the child node that is read and written under this round's path.
	/// </summary>
	public override void SetupChildren()
	{
		QuestionNumberFirebase = CreateChildObject< FirebaseSingleValue<long> >("QuestionNumber");
		NorsavanAnswerNumberFirebase = CreateChildObject< FirebaseSingleValue<long> >("NorsavanAnswerNumber");
		SelectedPlayerForRoundFirebase = CreateChildObject< FirebaseSingleValue<string> >("SelectedPlayerForRound");
		DeckNameFirebase = CreateChildObject< FirebaseSingleValue<string> >("DeckName");

		PlayerEnteredOptionList = CreateChildObject< FirebaseSingleValueDictionary<string> >("PlayerEnteredOptionList");
		PlayerSelectedOptionsList = CreateChildObject< FirebaseObjectDictionary<PlayerSelectedOptionInstance> >("PlayerSelectedOptionsList");
		PlayersReadyForNextRound = CreateChildObject< FirebaseSingleValueDictionary<bool> >("PlayersReadyForNextRound");
	}

	/// <summary>
	/// Returns points keyed by playerId. Players who earned nothing
	/// have no entry, and an empty selection list gives an empty dictionary.
	/// </summary>
	public Dictionary<string, long> GetScoresForRound()
	{
		// Example: the selected player is B. A picks B's entry, so A gets 2 and B gets 1. C picks
		// D's entry, so D gets 1. The result is {A:2, B:1, D:1}.
		Dictionary<string, long> scoresByPlayerId = new Dictionary<string, long>();

		PlayerProfileInstance selectedPlayerForRound = GetSelectedPlayerForRound();

		foreach (var answerKvp in PlayerSelectedOptionsList)
		{
			string	selectedByPlayerId	= answerKvp.Key;
			PlayerSelectedOptionInstance	selectedOption		= answerKvp.Value;

			switch (selectedOption.AnswerType)
			{
			case AnswerTypes.CorrectAnswer:

				scoresByPlayerId[selectedByPlayerId] = scoresByPlayerId.GetOrDefault(selectedByPlayerId, 0) + kPointsForCorrectAnswer;

				break;

			case AnswerTypes.OtherPlayer:

				// check to see if it was a man with no name
				if (selectedPlayerForRound != null)
				{
					// correct answer for player
					if (selectedOption.AnswerKey == selectedPlayerForRound.PlayerId)
					{
						scoresByPlayerId[selectedByPlayerId] = scoresByPlayerId.GetOrDefault(selectedByPlayerId, 0) + kPointsForCorrectAnswer;
						scoresByPlayerId[selectedPlayerForRound.PlayerId] = scoresByPlayerId.GetOrDefault(selectedPlayerForRound.PlayerId, 0) + kPointsForSuccessfulPsych;
					}
					// psych players
					else
					{
						// A selected player exists but another entry was chosen, so the author of
						// that entry gets the psych point and the guesser gets nothing.
						scoresByPlayerId[selectedOption.AnswerKey] = scoresByPlayerId.GetOrDefault(selectedOption.AnswerKey, 0) + kPointsForSuccessfulPsych;
					}
				}
				// correct answer for norsavan
				else
				{
					// With no selected player, the true answer is the CorrectAnswer option, so
					// every chosen player entry pays its author one point.
					scoresByPlayerId[selectedOption.AnswerKey] = scoresByPlayerId.GetOrDefault(selectedOption.AnswerKey, 0) + kPointsForSuccessfulPsych;
				}


				break;

			// Picking the Norsavan option scores nobody.
			case AnswerTypes.Norsavan:
				break;
			default:
				// The assertion does not stop the loop. A selection with an unknown type adds no
				// points, and the remaining selections are still scored.
				Core.Diagnostics.Assert.Never(LC.Gameplay, "Unknown AnswerTypes for giving score: {0}", selectedOption.AnswerType);
				break;
			}
		}

		return scoresByPlayerId;
	}

	public PlayerProfileInstance GetSelectedPlayerForRound()
	{
		string playerId = SelectedPlayerForRoundFirebase.Value;

		// Norsavan answer
		if (string.IsNullOrEmpty(playerId))
		{
			return null;
		}

		// Player answer
		return Player.GameInstance.GetPlayerProfile(playerId);
	}

	/// <summary>
	/// Returns the profiles of players whose pick matches the true answer. With no selected player,
	/// that is the CorrectAnswer option; otherwise it is the selected player's entered option.
	/// </summary>
	public List<PlayerProfileInstance> GetCorrectForRound()
	{
		List<PlayerProfileInstance> correctPlayers = new List<PlayerProfileInstance>();
		PlayerProfileInstance selectedPlayerForRound = GetSelectedPlayerForRound();

		foreach (var answerKvp in PlayerSelectedOptionsList)
		{
			PlayerProfileInstance answeringPlayerProfile = null;
			string	selectedByPlayerId	= answerKvp.Key;
			PlayerSelectedOptionInstance	selectedOption		= answerKvp.Value;

			// Thing they chose was Norsavan's answer and this player wasn't selected
			if (selectedPlayerForRound == null)
			{
				if (selectedOption.AnswerType == AnswerTypes.CorrectAnswer)
				{
					answeringPlayerProfile = Player.GameInstance.GetPlayerProfile(selectedByPlayerId);
				}
			}
			// Thing they chose was a player, and the selected player was that player
			else if (selectedOption.AnswerType == AnswerTypes.OtherPlayer && selectedOption.AnswerKey == selectedPlayerForRound.PlayerId)
			{
				answeringPlayerProfile = Player.GameInstance.GetPlayerProfile(selectedByPlayerId);
			}

			// A selection whose profile lookup returns null is skipped, so the list can be shorter
			// than the number of correct selections.
			if (answeringPlayerProfile != null)
			{
				correctPlayers.Add(answeringPlayerProfile);
			}
		}

		return correctPlayers;
	}

	/// <summary>
	/// Returns the players who chose the entry written by playerId.
	/// </summary>
	public List<PlayerProfileInstance> GetPsychsForRound(string playerId)
	{
		List<PlayerProfileInstance> psychedPlayers = new List<PlayerProfileInstance>();
		PlayerProfileInstance selectedPlayerForRound = GetSelectedPlayerForRound();

		foreach (var answerKvp in PlayerSelectedOptionsList)
		{
			string	selectedByPlayerId	= answerKvp.Key;
			PlayerSelectedOptionInstance	selectedOption		= answerKvp.Value;

			if (selectedOption.AnswerType == AnswerTypes.OtherPlayer && selectedOption.AnswerKey == playerId)
			{
				// The selected player's own selection is excluded. With no selected player, every
				// matching selection counts.
				if (selectedPlayerForRound == null || selectedByPlayerId != selectedPlayerForRound.PlayerId)
				{
					PlayerProfileInstance psychedPlayerInstance = Player.GameInstance.GetPlayerProfile(selectedByPlayerId);
					if (psychedPlayerInstance != null)
					{
						psychedPlayers.Add(psychedPlayerInstance);
					}
				}
			}
		}

		return psychedPlayers;
	}

	/// <summary>
	/// Gets a custom object that represents all selectable options
	/// </summary>
	public List<AnswerOption> GetAllSelectableOptions()
	{
		// Options come in a fixed order: the correct answer (only when no player is selected),
		// then the Norsavan answer (only when it is on), then each player entry keyed by its
		// author's id.
		List<AnswerOption> options = new List<AnswerOption>();

		// Correct Answer
		if (GetSelectedPlayerForRound() == null && this.DeckTemplate != null)
		{
			options.Add( new AnswerOption(AnswerTypes.CorrectAnswer, this.DeckTemplate.GetLocalizedAnswer(QuestionNumber), null) );
		}

		// Norsavan
		if (IsAskNorsavanOn && this.DeckTemplate != null)
		{
			options.Add( new AnswerOption(AnswerTypes.Norsavan, this.DeckTemplate.GetLocalizedNorsavanAnswer(QuestionNumber, NorsavanAnswerNumber), null) );
		}

		// Player Entered
		foreach (var answerKvp in PlayerEnteredOptionList)
		{
			options.Add(new AnswerOption(AnswerTypes.OtherPlayer, answerKvp.Value, answerKvp.Key));
		}

		return options;
	}

	/// <summary>
	/// Keeps only ASCII digits and letters. For example, "Hi, there!" becomes "Hithere", and
	/// accented or non-Latin letters are dropped.
	/// </summary>
	private string GetAlphanumericVersion(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		for (int i = 0, count = str.Length; i < count; ++i)
		{
			char nextChar = str[i];
			if (nextChar >= '0' && nextChar <= '9' ||
				nextChar >= 'A' && nextChar <= 'Z' ||
				nextChar >= 'a' && nextChar <= 'z')
			{
				builder.Append(nextChar);
			}
		}
		return builder.ToString();
	}

	public void AddPlayerEnteredOption(string answer)
	{
		string alphaNumericAnswer = GetAlphanumericVersion(answer);
		// Input with no ASCII letters or digits, such as "?!", is rejected with a warning before
		// any request is sent.
		if (string.IsNullOrEmpty(alphaNumericAnswer))
		{
			App.Inst.SetManager.OpenSet<WarningPopup>(set => set.Ok(Loc.Get("in_play_ui__valid_answer_warning")));
			return;
		}

		// Duplicates are compared in stripped form, ignoring case, against every current option,
		// including the correct and Norsavan answers. For example, "Blue!" and "blue" both reduce
		// to "blue", so the second one is refused.
		List<AnswerOption> options = GetAllSelectableOptions();
		for (int i = 0; i < options.Count; ++i)
		{
			string alphaNumericOption = GetAlphanumericVersion(options[i].Answer);
			if (alphaNumericAnswer.Equals(alphaNumericOption, System.StringComparison.OrdinalIgnoreCase))
			{
				App.Inst.SetManager.OpenSet<WarningPopup>(set => set.Ok(Loc.Get("in_play_ui__duplicate_answer_warning")));
				return;
			}
		}
		
		// The stored text is the lowercased original with its punctuation kept, not the stripped
		// form used for the duplicate check.
		answer = answer.ToLower();
		// The dummy dictionary holds only this player's entry, so the patch touches only that key.
		FirebaseSingleValueDictionary<string> newDict = CreateDummyObject< FirebaseSingleValueDictionary<string> >();
		newDict.AddDummyValue(Player.PlayerID, answer);

		LoadingPopup popup = LoadingPopup.Create();

		RESTWrapper.Patch(
			"Add_Player_Entered_Option",
			PlayerEnteredOptionList,
			newDict,
			() =>
			{
				popup.Close();
			},
			error =>
			{
				popup.Close();
				// On failure, the localized answer error text is placed in the error's body
				// message.
				error.BodyMessage = Loc.Get("in_play_ui__generic_answer_error");
			});
	}

	public void SelectOption(AnswerOption answerOption)
	{
		// The selection is stored under the local player's id, which is the key the scoring and
		// result methods read back as the guesser.
		FirebaseObjectDictionary<PlayerSelectedOptionInstance> newDict = CreateDummyObject< FirebaseObjectDictionary<PlayerSelectedOptionInstance> >();
		PlayerSelectedOptionInstance newSelection = newDict.CreateChildObject(Player.PlayerID);
		newSelection.IsOkToOverrideInPatch = true;
		newSelection.AnswerTypeFirebase.SetDummyValue(answerOption.AnswerType);
		newSelection.AnswerKeyFirebase.SetDummyValue(answerOption.AnswerKey);
		newDict.AddDummyValue(Player.PlayerID, newSelection);

		LoadingPopup popup = LoadingPopup.Create();

		RESTWrapper.Patch(
			"Select_Option",
			PlayerSelectedOptionsList,
			newDict,
			() =>
			{
				popup.Close();
			},
			error =>
			{
				popup.Close();
				error.BodyMessage = Loc.Get("in_play_ui__generic_answer_error");
			}
		);
	}

	public void MarkReady()
	{
		// Sets this player's ready flag to true. No request in the code shown here ever sets it
		// back to false.
		FirebaseSingleValueDictionary<bool> newDict = CreateDummyObject< FirebaseSingleValueDictionary<bool> >();
		newDict.AddDummyValue(Player.PlayerID, true);

		LoadingPopup popup = LoadingPopup.Create();

		RESTWrapper.Patch(
			"Mark_Ready",
			PlayersReadyForNextRound,
			newDict,
			() =>
			{
				popup.Close();
			},
			error =>
			{
				popup.Close();
				error.BodyMessage = Loc.Get("score_ui__ready_up_error");
			}
		);
	}
}
