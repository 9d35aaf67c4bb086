/*
 * Runs the client through hosting, joining and playing against the local server: each test builds
 * a Harness, acts through the click and submit handlers of the screen on top, and writes the other
 * players' moves straight into the server's JSON database. Every action that needs the server or a
 * new screen is followed by RunUntil with the condition to wait for, so the asserts read state
 * only after the client has taken it in. Host and StartAndAnswer chain the shared setup from the
 * home screen to the lobby and then to a round with every answer in. A few tests call model code
 * directly on data parsed with fastJSON: round scoring, state validation, typed-character
 * filtering and the animation group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Firebase;
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>Hosting, joining and playing. The player under test is one phone; the other players are
	/// the server's data, written as their phones would write it.</summary>
	public class GameTests
	{
		/// <summary>
		/// Reads Player.GameInstance on every use, so it follows whichever game the client holds at
		/// that moment and is valid only once a game exists.
		/// </summary>
		private static string GamePath { get { return "Games/" + Player.GameInstance.GameKey; } }

		/// <summary>Another player, with a name, in the game in the given state.</summary>
		private static void AddPlayer(Harness game, string gameKey, string id, string state)
		{
			// Each profile is stored under Users with the name "Name of " plus the id, and later
			// text asserts such as "Name of p1 psyched you!" depend on that form.
			game.Server.Database.Set("Users/" + id + "/Profile", new JsonObject { ["PlayerId"] = id, ["Name"] = "Name of " + id });
			game.Server.Database.Set("Games/" + gameKey + "/Players/" + id, state);
		}

		/// <summary>Hosts a game of the deck, with the other players active, and waits for the lobby.</summary>
		private static HostGameSet Host(Harness game, string deck, params string[] others)
		{
			game.LaunchReturningPlayer();
			// Finds the home screen's button by the deck's row name; First throws if no button has
			// it, so a wrong deck name fails the test here.
			App.Inst.SetManager.GetSetByTypeTopmost<HomeSet>().GetComponentsInChildren<DeckButton>().First(b => b.Deck.RowName == deck).OnClicked();
			game.RunUntil(() => game.Top is DeckPopup);
			((OpenDeck)((DeckPopup)game.Top).PopupContent).OnPlayClicked();
			game.RunUntil(() => game.Top is HostGameSet);
			foreach (string other in others)
				AddPlayer(game, Player.GameInstance.GameKey, other, "active");
			HostGameSet lobby = (HostGameSet)game.Top;
			// The lobby lists the host plus each other player, so two others give three items;
			// waiting for this makes sure the client has read every player before the test goes
			// on.
			game.RunUntil(() => lobby.PlayersAnchor.GetComponentsInChildren<PlayerItem>().Length == others.Length + 1);
			return lobby;
		}

		/// <summary>Starts the round and answers it; returns the question screen once the options show.</summary>
		private static QuestionAnswerSet StartAndAnswer(Harness game, HostGameSet lobby, params string[] others)
		{
			lobby.OnStartClicked();
			game.RunUntil(() => game.Top is QuestionAnswerSet);
			QuestionAnswerSet question = (QuestionAnswerSet)game.Top;
			// The tested player's own answer is typed and sent before the others' answers are
			// written, each under its own id in PlayerEnteredOptionList, as each phone would write
			// it.
			question.InputField.Type("my answer");
			question.OnSubmitClicked();
			foreach (string other in others)
				game.Server.Database.Set(GamePath + "/GameRound/PlayerEnteredOptionList/" + other, "answer of " + other);
			// The answer panel showing is not enough on its own: a loading popup may still cover
			// it, and the options are clicked only once that popup is gone.
			game.RunUntil(() => question.AnswerSelectPanel.activeInHierarchy && !(game.Top is LoadingPopup));
			return question;
		}

		[Fact]
		public void TheHostSeesTheCodeAndChoosesTheLengthAndNorsavan()
		{
			using (Harness game = new Harness())
			{
				HostGameSet lobby = Host(game, "wordup");

				// The key must be exactly six lowercase letters; any upper case letter, digit or
				// other length fails this match.
				Assert.Matches("^[a-z]{6}$", lobby.CodeText.text);
				// The host's own item comes first and shows the tested player's profile name.
				game.RunUntil(() => lobby.PlayersAnchor.GetComponentsInChildren<PlayerItem>()[0].NameText.text == "Ann");
				// With the host alone in the lobby, the start button stays hidden.
				Assert.False(lobby.StartButton.activeSelf);

				// The third rounds button (index 2) is expected to give ten rounds, which the wait
				// below checks on the client.
				lobby.RoundsAnchor.GetChild(2).GetComponent<SelectorButton>().OnPointerClick(null);
				lobby.NorsavanAnchor.GetChild(0).GetComponent<SlideButton>().OnPointerClick(null);
				// Both choices are made through the client first; the server copy and the stored
				// preference are read only once the client holds them.
				game.RunUntil(() => Player.GameInstance.MaxRounds == 10 && Player.GameInstance.AskEllenOnForNextRound);
				Assert.Equal(10L, (long)game.Server.Database.Get(GamePath + "/MaxRounds"));
				// The Norsavan choice is stored per deck under AskNorsavanOn plus a dash and the
				// deck name, here AskNorsavanOn-wordup, with 1 for on.
				Assert.Equal(1, PlayerPrefs.GetInt("AskNorsavanOn-wordup"));
			}
		}

		[Fact]
		public void AJoiningPlayerWaitsToBeLetInAndIsSentHomeWhenRejected()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// The game is written straight to the server, as its host's phone would write it,
				// in the not_started state.
				game.Server.Database.Set("Games/abcdef", new JsonObject { ["HostId"] = "host", ["DeckName"] = "fact", ["GameKey"] = "abcdef", ["MaxRounds"] = 3L, ["GameState"] = "not_started", ["StartTime"] = 4102444800L });
				AddPlayer(game, "abcdef", "host", "active");
				game.TopAs<HomeSet>().OnJoinGameClicked();
				game.RunUntil(() => game.Top is JoinGameSet);
				JoinGameSet join = (JoinGameSet)game.Top;

				// The code is typed in upper case while the game is stored as abcdef, so the join
				// only finds it if the typed letters are lowercased; that filter is tested on its
				// own further down.
				join.CodeInputField.Type("ABCDEF");
				join.OnSubmitClicked();
				// A joiner first waits for the host: its entry under Players is pending, and its
				// user record names the game under JoinedGame.
				game.RunUntil(() => join.StatusText.text == "join_game_ui__waiting_for_host_accept");
				Assert.Equal("pending", (string)game.Server.Database.Get("Games/abcdef/Players/" + Player.PlayerID));
				Assert.Equal("abcdef", (string)game.Server.Database.Get(game.UserPath + "/JoinedGame"));

				// Setting the joiner active is the host letting them in, and the status moves on
				// to waiting for the start.
				game.Server.Database.Set("Games/abcdef/Players/" + Player.PlayerID, "active");
				game.RunUntil(() => join.StatusText.text == "join_game_ui__waiting_for_host_start");

				// Once the joiner is set to kicked_out, the client shows a warning, and the home
				// screen is in the set stack behind it.
				game.Server.Database.Set("Games/abcdef/Players/" + Player.PlayerID, "kicked_out");
				game.RunUntil(() => game.Top is WarningPopup);
				Assert.Equal("in_play_ui__kicked_from_game", ((WarningPopup)game.Top).MessageText.text);
				Assert.NotNull(App.Inst.SetManager.GetSetByTypeTopmost<HomeSet>());
			}
		}

		[Fact]
		public void JoiningIsRefusedForABadCodeAFullGameAndAnEndingGame()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				JsonObject players = new JsonObject();
				// Fills Players with exactly MaxPlayersPerGame active entries, so the game has no
				// room for one more.
				for (int i = 0; i < GameData.GamePropertyData.MaxPlayersPerGame; i++)
					players["p" + i] = "active";
				game.Server.Database.Set("Games/fullgm", new JsonObject { ["HostId"] = "p0", ["DeckName"] = "fact", ["MaxRounds"] = 3L, ["GameState"] = "not_started", ["Players"] = players });
				// A one-round game whose only round is in progress is refused with its own
				// ended-game message.
				game.Server.Database.Set("Games/ending", new JsonObject { ["HostId"] = "p0", ["DeckName"] = "fact", ["MaxRounds"] = 1L, ["GameState"] = "round_in_progress", ["Players"] = new JsonObject { ["p0"] = "active" } });
				game.TopAs<HomeSet>().OnJoinGameClicked();
				game.RunUntil(() => game.Top is JoinGameSet);
				JoinGameSet join = (JoinGameSet)game.Top;

				// Each code is tried in turn on the same join screen: a five-letter code is
				// refused as bad, and so is a six-letter code with no game behind it.
				foreach (string[] codeAndMessage in new[]
				{
					new[] { "abcde", "join_game_ui__bad_code_error" },
					new[] { "nosuch", "join_game_ui__bad_code_error" },
					new[] { "fullgm", "popup_ui__full_game" },
					new[] { "ending", "popup_ui__game_ended_join" },
				})
				{
					// Starts each try from an empty field.
					join.ResetInputField();
					join.CodeInputField.Type(codeAndMessage[0]);
					join.OnSubmitClicked();
					game.RunUntil(() => game.Top is WarningPopup);
					Assert.Equal(codeAndMessage[1], ((WarningPopup)game.Top).MessageText.text);
					((WarningPopup)game.Top).OnOkClicked();
					game.RunUntil(() => game.Top is JoinGameSet);
				}
				// After all four refusals the client holds no game, and the full game got no entry
				// for the tested player.
				Assert.Null(Player.GameInstance);
				Assert.Null(game.Server.Database.Get("Games/fullgm/Players/" + Player.PlayerID));
			}
		}

		[Fact]
		public void ARoundIsAnsweredPickedEndedByTheHostAndScored()
		{
			using (Harness game = new Harness())
			{
				QuestionAnswerSet question = StartAndAnswer(game, Host(game, "fact", "p1", "p2"), "p1", "p2");
				AnswerItem[] options = question.AnswerAnchor.GetComponentsInChildren<AnswerItem>();
				// The three entered answers plus the correct one give four options.
				Assert.Equal(4, options.Length);

				// Picking one's own answer is refused with a warning, and after OK the question
				// screen returns so that another pick can be made.
				options.First(o => o.AnswerOption.AnswerKey == Player.PlayerID).OnAnswerClicked();
				game.RunUntil(() => game.Top is WarningPopup);
				Assert.Equal("in_play_ui__own_answer_body", ((WarningPopup)game.Top).MessageText.text);
				((WarningPopup)game.Top).OnOkClicked();
				game.RunUntil(() => game.Top is QuestionAnswerSet);

				// The tested player picks p1's answer, p1 picks the tested player's, and p2 picks
				// the correct answer; with every pick in, the host ends the round.
				options.First(o => o.AnswerOption.AnswerKey == "p1").OnAnswerClicked();
				game.Server.Database.Set(GamePath + "/GameRound/PlayerSelectedOptionsList/p1", new JsonObject { ["AnswerType"] = "other_player", ["AnswerKey"] = Player.PlayerID });
				game.Server.Database.Set(GamePath + "/GameRound/PlayerSelectedOptionsList/p2", new JsonObject { ["AnswerType"] = "correct_answer" });

				game.RunUntil(() => game.Top is RoundEndSet);
				Assert.Equal("round_ended", (string)game.Server.Database.Get(GamePath + "/GameState"));
				RoundEndSet roundEnd = (RoundEndSet)game.Top;
				// p1 psyched the tested player, whose pick was p1's answer.
				game.RunUntil(() => roundEnd.PsychedText.text == "Name of p1 psyched you!");

				roundEnd.OnContinueClicked();
				game.RunUntil(() => game.Top is ScoreSet);
				ScoreSet scores = (ScoreSet)game.Top;
				// Only p1 picked the tested player's answer, so one player was psyched.
				Assert.Equal("You psyched 1 player!", scores.YouPsychedText.text);
				Assert.Equal("Round 1 of 5", scores.RoundCounter.text);
				game.RunUntil(() => scores.PlayerAnchor.GetComponentsInChildren<PlayerItem>().Length == 3);
				// The scoring rules tested below give the sums: p2's correct pick gives p2 +2, the
				// tested player's pick of p1's answer gives p1 +1, and p1's pick of the tested
				// player's answer gives the tested player +1, listed highest first.
				Assert.Equal(new[] { "+2", "+1", "+1" }, scores.PlayerAnchor.GetComponentsInChildren<PlayerItem>().Select(p => p.ScoreText.text));
				// p2 leads with 2 points, against 1 for each of the other two.
				game.RunUntil(() => scores.LeaderText.text == "Name of p2 is in the lead!");
			}
		}

		[Fact]
		public void AHostWhoSeesAllPicksButTheirOwnAtOnceEndsTheRound()
		{
			using (Harness game = new Harness())
			{
				Host(game, "fact", "p1", "p2", "p3").OnStartClicked();
				game.RunUntil(() => game.Top is QuestionAnswerSet);
				QuestionAnswerSet question = (QuestionAnswerSet)game.Top;
				question.InputField.Type("my answer");
				question.OnSubmitClicked();
				// The host's own answer must reach the server first, so that it does not arrive
				// after the patch below.
				game.RunUntil(() => game.Server.Database.Get(GamePath + "/GameRound/PlayerEnteredOptionList/" + Player.PlayerID) != null);
				// One Patch writes p3 quitting together with every other player's answer and pick,
				// so the client gets them in one update; each key is a path under the game.
				JsonObject answersPicksAndALeaver = new JsonObject { ["Players/p3"] = "quit" };
				foreach (string other in new[] { "p1", "p2", "p3" })
				{
					answersPicksAndALeaver["GameRound/PlayerEnteredOptionList/" + other] = "answer of " + other;
					answersPicksAndALeaver["GameRound/PlayerSelectedOptionsList/" + other] = new JsonObject { ["AnswerType"] = "correct_answer" };
				}
				game.Server.Database.Patch(GamePath, answersPicksAndALeaver);

				// The host never picks, yet the round still ends once every pick but the host's
				// own is present.
				game.RunUntil(() => game.Top is ScoreSet);
				Assert.Equal("round_ended", (string)game.Server.Database.Get(GamePath + "/GameState"));
			}
		}

		[Fact]
		public void TheNextRoundStartsOnceAllAreReadyAndTheHostCanChangeTheDeck()
		{
			using (Harness game = new Harness())
			{
				HostGameSet lobby = Host(game, "fact", "p1", "p2");
				// Question 7 is set both as the current round's question and as Round_1's question
				// in the history, and round_ended sends the host to the scores.
				game.Server.Database.Patch("Games/" + Player.GameInstance.GameKey, new JsonObject { ["GameState"] = "round_ended", ["GameRound/QuestionNumber"] = 7L, ["GameRoundsList/Round_1/QuestionNumber"] = 7L });
				game.RunUntil(() => game.Top is ScoreSet);
				ScoreSet scores = (ScoreSet)game.Top;

				scores.OnChangeDeckClicked();
				game.RunUntil(() => game.Top is ChangeDeckSet);
				game.Top.GetComponentsInChildren<DeckButton>().First(b => b.Deck.RowName == "animals").OnClicked();
				game.RunUntil(() => game.Top is DeckPopup);
				((OpenDeck)((DeckPopup)game.Top).PopupContent).OnPlayClicked();
				// Choosing a deck here sets it only for the next round and brings the scores back
				// on top.
				game.RunUntil(() => game.Top is ScoreSet && Player.GameInstance.DeckNameForNextRound == "animals");

				scores.OnReadyClicked();
				// The host's ready plus those of p1 and p2 cover every player in this game, so the
				// next round starts.
				game.Server.Database.Patch(GamePath + "/GameRound/PlayersReadyForNextRound", new JsonObject { ["p1"] = true, ["p2"] = true });
				game.RunUntil(() => game.Top is QuestionAnswerSet);
				Assert.Equal("animals", (string)game.Server.Database.Get(GamePath + "/GameRound/DeckName"));
				// Question 7 is already in the history, so the new round must draw a different
				// number.
				Assert.NotEqual(7L, (long)game.Server.Database.Get(GamePath + "/GameRound/QuestionNumber"));
			}
		}

		[Fact]
		public void TheQuestionPickSkipsTheQuestionsUsed()
		{
			using (Harness game = new Harness())
			{
				HostGameSet lobby = Host(game, "animals", "p1", "p2");
				// The history gets every question of the animals deck except number 42, one round
				// per question; this relies on the deck having at least 42 questions.
				int questions = GameData.DecksData.AllDecks.First(d => d.RowName == "animals").NumberOfQuestions;
				JsonObject history = new JsonObject();
				for (int i = 1; i <= questions; i++)
				{
					if (i != 42)
						history["Round_" + i] = new JsonObject { ["QuestionNumber"] = (long)i, ["DeckName"] = "animals" };
				}
				game.Server.Database.Set(GamePath + "/GameRoundsList", history);
				// Waits until the client has loaded all questions-minus-one history entries, so
				// the draw below sees every used number.
				game.RunUntil(() => Player.GameInstance.GameRoundsHistory.Count == questions - 1);

				lobby.OnStartClicked();

				game.RunUntil(() => Player.GameInstance.GameState == GameStates.RoundInProgress);
				// With every other number used, 42 is the only question that can be drawn.
				Assert.Equal(42L, (long)game.Server.Database.Get(GamePath + "/GameRound/QuestionNumber"));
			}
		}

		[Fact]
		public void InARoundTheHostCanKickAndSkipAndTooFewPlayersEndTheGame()
		{
			using (Harness game = new Harness())
			{
				HostGameSet lobby = Host(game, "fact", "p1", "p2", "p3");
				lobby.OnStartClicked();
				game.RunUntil(() => game.Top is QuestionAnswerSet);
				((QuestionAnswerSet)game.Top).OnOptionsClicked();
				game.RunUntil(() => game.Top is OptionsPopup);
				OptionsPopup options = (OptionsPopup)game.Top;
				// The code is shown with a space after its fourth letter: abcdef shows as abcd ef.
				Assert.Equal(Player.GameInstance.GameKey.Insert(4, " "), options.CodeText.text);

				options.OnSoundClicked(false);
				// Turning the sound off sets the effects volume to exactly 0 at once, without
				// running a frame.
				Assert.Equal(0f, PsychAudio.Inst.SFXVolume);
				// Removing p3 first asks for confirmation, and after OK a second warning names the
				// removed player.
				options.OnRemovePlayerClicked(Player.GameInstance.GetPlayerProfile("p3"));
				game.RunUntil(() => game.Top is WarningPopup);
				((WarningPopup)game.Top).OnOkClicked();
				game.RunUntil(() => game.Top is WarningPopup && ((WarningPopup)game.Top).MessageText.text == "Name of p3 was removed from the game.");
				((WarningPopup)game.Top).OnOkClicked();
				Assert.Equal("kicked_out", (string)game.Server.Database.Get(GamePath + "/Players/p3"));

				game.RunUntil(() => game.Top is OptionsPopup);
				// Skipping the question deletes the whole GameRound from the server and brings the
				// scores on top.
				options.OnSkipQuestionClicked();
				game.RunUntil(() => game.Top is ScoreSet);
				Assert.Null(game.Server.Database.Get(GamePath + "/GameRound"));

				string gameKey = Player.GameInstance.GameKey;
				// With p3 kicked out, p2 quitting leaves only the host and p1 active, which ends
				// the game for too few players and then deletes it from the server.
				game.Server.Database.Set("Games/" + gameKey + "/Players/p2", "quit");
				game.RunUntil(() => game.Top is WarningPopup);
				Assert.Equal("popup_ui__not_enough_players", ((WarningPopup)game.Top).MessageText.text);
				game.RunUntil(() => game.Server.Database.Get("Games/" + gameKey) == null);
			}
		}

		/// <summary>In the name deck's round the question is about p1, whose answer Ann picks.</summary>
		[Theory]
		[InlineData("fact", null, new[] { "Name of p1", "Name of p2" })]
		[InlineData("name", "p1", new[] { "Name of p2" })]
		public void TheFinalRoundShowsTheWinnerAndTheResultsAndEndsTheGame(string deck, string selected, string[] gotPsyched)
		{
			using (Harness game = new Harness())
			{
				HostGameSet lobby = Host(game, deck, "p1", "p2");
				// With one round only, this first round is also the final one.
				game.Server.Database.Set(GamePath + "/MaxRounds", 1L);
				QuestionAnswerSet question = StartAndAnswer(game, lobby, "p1", "p2");
				// For fact, writing null deletes the field, so no player is selected; for name, p1
				// is the round's selected player.
				game.Server.Database.Set(GamePath + "/GameRound/SelectedPlayerForRound", selected);
				// The client must hold the selection before the pick, since which option is picked
				// depends on it.
				game.RunUntil(() => Player.GameInstance.GameRound.SelectedPlayerForRoundFirebase.Value == selected);
				// For fact the tested player picks the correct answer, and for name p1's answer,
				// which the scoring rules below count as +2 for the picker and +1 for p1.
				question.AnswerAnchor.GetComponentsInChildren<AnswerItem>().First(o => selected == null ? o.AnswerOption.AnswerType == AnswerTypes.CorrectAnswer : o.AnswerOption.AnswerKey == selected).OnAnswerClicked();
				game.Server.Database.Set(GamePath + "/GameRound/PlayerSelectedOptionsList/p1", new JsonObject { ["AnswerType"] = "other_player", ["AnswerKey"] = Player.PlayerID });
				// Both others pick the tested player's answer, so the tested player psyches two;
				// with the own pick's +2 that makes 4 points, more than anyone else.
				game.Server.Database.Set(GamePath + "/GameRound/PlayerSelectedOptionsList/p2", new JsonObject { ["AnswerType"] = "other_player", ["AnswerKey"] = Player.PlayerID });
				game.RunUntil(() => game.Top is RoundEndSet);
				((RoundEndSet)game.Top).OnContinueClicked();
				game.RunUntil(() => game.Top is ScoreSet);
				// On the final round, the ready button reads as the results button.
				Assert.Equal("score_ui__results", ((ScoreSet)game.Top).ReadyButtonText.text);

				((ScoreSet)game.Top).OnReadyClicked();
				// The winner shown is the tested player's profile name.
				game.RunUntil(() => game.Top is WinnerSet && ((WinnerSet)game.Top).WinnerText.text == "Ann");
				((WinnerSet)game.Top).OnContinueClicked();
				game.RunUntil(() => game.Top is GameResultsSet);
				GameResultsSet results = (GameResultsSet)game.Top;
				Assert.Equal(new[] { "Ann" }, results.MostPsychsAnchor.GetComponentsInChildren<PlayerItem>().Select(p => p.NameText.text));
				Assert.Equal(new[] { "Ann" }, results.MostCorrectAnchor.GetComponentsInChildren<PlayerItem>().Select(p => p.NameText.text));
				// In the name round p1, the selected player, is not listed as psyched, although p1
				// also picked the tested player's answer.
				Assert.Equal(gotPsyched, results.GotPsychedAnchor.GetComponentsInChildren<PlayerItem>().Select(p => p.NameText.text));

				string gameKey = Player.GameInstance.GameKey;
				results.OnBackClicked();
				// Leaving the results as host returns home and deletes the game from the server.
				game.RunUntil(() => game.Top is HomeSet && game.Server.Database.Get("Games/" + gameKey) == null);
			}
		}

		[Fact]
		public void ARelaunchRestoresTheGameWhereThePlayerWas()
		{
			using (Harness game = new Harness())
			{
				Host(game, "fact", "p1", "p2");
				string gameKey = Player.GameInstance.GameKey;
				foreach (KeyValuePair<string, System.Type> stateAndSet in new[]
				{
					new KeyValuePair<string, System.Type>("not_started", typeof(HostGameSet)),
					new KeyValuePair<string, System.Type>("round_in_progress", typeof(QuestionAnswerSet)),
					new KeyValuePair<string, System.Type>("round_ended", typeof(ScoreSet)),
					new KeyValuePair<string, System.Type>("game_ended", typeof(HomeSet)),
				})
				{
					// Each pass sets the game's state and a round with a deck and question,
					// relaunches, and waits for the screen that state restores.
					game.Server.Database.Patch("Games/" + gameKey, new JsonObject { ["GameState"] = stateAndSet.Key, ["GameRound/DeckName"] = "fact", ["GameRound/QuestionNumber"] = 1L });
					game.Launch();
					game.RunUntil(() => game.Top != null && game.Top.GetType() == stateAndSet.Value);
				}
				// After the game_ended relaunch the client also deletes the game.
				game.RunUntil(() => game.Server.Database.Get("Games/" + gameKey) == null);
			}
		}

		[Fact]
		public void AGuestWhoseGameIsOverIsSentHomeOnRelaunchAndLeavesIt()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// The guest's entry is kicked_out in a game whose round has ended, while its user
				// record still names the game.
				game.Server.Database.Set("Games/abcdef", new JsonObject { ["HostId"] = "host", ["DeckName"] = "fact", ["MaxRounds"] = 3L, ["GameState"] = "round_ended", ["StartTime"] = 4102444800L, ["Players"] = new JsonObject { ["host"] = "active", [Player.PlayerID] = "kicked_out" } });
				game.Server.Database.Set(game.UserPath + "/JoinedGame", "abcdef");
				game.Launch();
				// On relaunch the guest lands on the home screen, and JoinedGame is removed from
				// its user record.
				game.RunUntil(() => game.Top is HomeSet && game.Server.Database.Get(game.UserPath + "/JoinedGame") == null);
			}
		}

		[Fact]
		public void RoundScoresCountCorrectPicksPsychsAndNamesPlayerRounds()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// The game and round are built from local data only; each case reaches
				// GetScoresForRound through UpdateLocalData.
				Player.GameInstance = CoreFirebaseObject.CreateRootObject<GameInstance>("Games/local", "local");
				GameRoundInstance round = CoreFirebaseObject.CreateRootObject<GameRoundInstance>("Games/local/GameRound", "GameRound");
				System.Func<string, Dictionary<string, long>> scores = json =>
				{
					round.UpdateLocalData(fastJSON.JSON.Instance.Parse(json), CoreFirebaseObject.UpdateTypes.Added, true);
					return round.GetScoresForRound();
				};

				// a picked the correct answer (+2); b picked c's answer, so c psyched b (+1); c's
				// norsavan pick scores nothing, and b, with 0, gets no entry.
				Assert.Equal(new Dictionary<string, long> { { "a", 2 }, { "c", 1 } }, scores(@"{ ""PlayerSelectedOptionsList"": {
					""a"": { ""AnswerType"": ""correct_answer"" },
					""b"": { ""AnswerType"": ""other_player"", ""AnswerKey"": ""c"" },
					""c"": { ""AnswerType"": ""norsavan"" } } }"));
				// s is the round's selected player: a picking s's answer gives a +2 and s +1, and
				// b picking a's answer gives a +1 more, so a has 3; c from the last case has no
				// entry now.
				Assert.Equal(new Dictionary<string, long> { { "a", 3 }, { "s", 1 } }, scores(@"{ ""SelectedPlayerForRound"": ""s"", ""PlayerSelectedOptionsList"": {
					""a"": { ""AnswerType"": ""other_player"", ""AnswerKey"": ""s"" },
					""b"": { ""AnswerType"": ""other_player"", ""AnswerKey"": ""a"" } } }"));
			}
		}

		[Fact]
		public void EnteredAnswersMustHaveLettersOrDigitsAndDifferFromTheOthers()
		{
			using (Harness game = new Harness())
			{
				QuestionAnswerSet question = StartAndAnswer(game, Host(game, "fact", "p1", "p2"), "p1", "p2");
				foreach (string[] answerAndWarning in new[]
				{
					new[] { "?!", "in_play_ui__valid_answer_warning" },
					new[] { "Answer of P1!", "in_play_ui__duplicate_answer_warning" },
				})
				{
					// Each answer is offered as another entry after the tested player's stored
					// one: ?! has no letter or digit, and Answer of P1! differs from p1's answer
					// only in case and punctuation, so it counts as the same answer.
					Player.GameInstance.GameRound.AddPlayerEnteredOption(answerAndWarning[0]);
					game.RunUntil(() => game.Top is WarningPopup);
					Assert.Equal(answerAndWarning[1], ((WarningPopup)game.Top).MessageText.text);
					((WarningPopup)game.Top).OnOkClicked();
					game.RunUntil(() => game.Top is QuestionAnswerSet);
				}
				// Both refusals leave the stored answer unchanged.
				Assert.Equal("my answer", (string)game.Server.Database.Get(GamePath + "/GameRound/PlayerEnteredOptionList/" + Player.PlayerID));
			}
		}

		[Theory]
		[InlineData('A', 'a')]
		[InlineData('7', '7')]
		[InlineData('!', '!')]
		[InlineData(' ', ' ')]
		[InlineData('.', '\0')]
		[InlineData('\n', '\0')]
		[InlineData('+', '\0')]
		public void TypedCharactersAreLowercasedOrRejected(char typed, char kept)
		{
			// A is lowercased; digits, the exclamation mark and the space are kept; the full stop,
			// newline and plus sign are rejected as the NUL character.
			Assert.Equal(kept, QuestionAnswerSet.ValidateChar(typed));
		}

		[Fact]
		public void LeavingTheGameExplainsWhyUnlessThePlayerAskedToLeave()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				foreach (string[] dataAndMessage in new[]
				{
					new[] { @"{ ""HostId"": ""ME"", ""Players"": {} }", "popup_ui__not_enough_players" },
					new[] { @"{ ""GameState"": ""round_ended"", ""Players"": { ""ME"": ""kicked_out"" } }", "in_play_ui__kicked_from_game" },
					new[] { @"{ ""GameState"": ""round_ended"", ""Players"": { ""ME"": ""quit"", ""a"": ""active"", ""b"": ""active"", ""c"": ""active"" } }", "popup_ui__game_ended" },
				})
				{
					// A fresh local game for each case, so no case sees another's players.
					GameInstance gameInstance = CoreFirebaseObject.CreateRootObject<GameInstance>("Games/local", "local");
					// ME stands for the tested player's id and is filled in before parsing.
					gameInstance.UpdateLocalData(fastJSON.JSON.Instance.Parse(dataAndMessage[0].Replace("ME", Player.PlayerID)), CoreFirebaseObject.UpdateTypes.Added, true);
					// The three cases are a game the tested player hosts with no players, the
					// tested player kicked_out, and the tested player quit while three others stay
					// active; each fails validation and shows its own message.
					Assert.False(gameInstance.ValidateGameState());
					game.RunUntil(() => game.Top is WarningPopup);
					Assert.Equal(dataAndMessage[1], ((WarningPopup)game.Top).MessageText.text);
					((WarningPopup)game.Top).OnOkClicked();
					game.RunUntil(() => game.Top is HomeSet);
				}
			}
		}

		/// <summary>The group that reveals the answers and the scores one by one.</summary>
		[Fact]
		public void AnAnimGroupPlaysFromItsStartAndUnblocksInputWhenDisabled()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				UIAnim[] anims = Enumerable.Range(0, 3).Select(i => new GameObject("Anim" + i).AddComponent<UIAnim>()).ToArray();
				UIAnimGroup group = new GameObject("Group").AddComponent<UIAnimGroup>();
				group.SetUIAnims(anims);
				List<UIAnim> played = new List<UIAnim>();

				// In random order with start 1, only Anim1 and Anim2 play, so the played list is
				// sorted by name before it is compared.
				group.Animate(UIAnimGroup.AnimType.Random, played.Add, 1);
				game.RunFrames(3);
				Assert.Equal(new[] { anims[1], anims[2] }, played.OrderBy(a => a.name));

				group.BlockInputDuringAnimation = true;
				group.StartDelay = 1f;
				group.Animate();
				// Blocking input puts a loading popup on top at once, before any frame runs, and
				// the one-second start delay keeps the animation pending.
				Assert.IsType<LoadingPopup>(game.Top);
				group.gameObject.SetActive(false);
				// Disabling the group's object must lift the block and leave the home screen on
				// top.
				game.RunUntil(() => game.Top is HomeSet);
			}
		}
	}
}
