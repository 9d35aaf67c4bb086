/*
 * Keeps a local copy of one game node stored in Firebase under Games/<key> and drives the game's
 * lifecycle from the client. SetupChildren binds each field to a child key. Each time new data
 * arrives, OnNewDataForGameplay rebuilds the values derived from it: host flag, round number and
 * players grouped by state. Host and player actions build a dummy GameInstance or dictionary
 * holding only the values to change and send it through RESTWrapper.Patch or OverrideData, so the
 * local view updates only when the server data comes back. Static entry points create, join or
 * restore a game and set Player.GameInstance, which ValidateGameState clears again when the player
 * should leave.
 */
using System;
using System.Collections.Generic;
using Code.Game.Networking;
using Core.Analytics;
using Core.Diagnostics;
using Core.Logging;
using Firebase;
using fastJSON;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.Util;
using UnityEngine;
using MfApp = MfUnity.MfApp;

public class GameInstance : FirebaseClassObject
{
    private const int kPublicCodeLength = 6;

    /// <summary>
    /// Passed as the set name when GetPlayerProfile fetches a temporary profile for another player.
    /// </summary>
    public const string kPlayerPictureFakeSet = "[game_instance_player_picture_fake_set]";

    public FirebaseSingleValue<string> HostIdFirebase;

    public FirebaseSingleValue<string> DeckNameForNextRoundFirebase;

    public FirebaseSingleValue<string> GameKeyFirebase;

    public FirebaseSingleValue<bool> AskEllenOnForNextRoundFirebase;

    public FirebaseSingleValue<long> StartTimeFirebase;

    public FirebaseSingleValue<long> MaxRoundsFirebase;

    public FirebaseSingleEnumValue<GameStates> GameStateFirebase;

    public FirebaseSingleValueDictionary<string> PlayersFirebase;

    public FirebaseSingleValueDictionary<long> PlayerScores;

    public GameRoundInstance GameRound;

    public FirebaseObjectDictionary<GameRoundInstance> GameRoundsHistory;

    /// <summary>
    /// Backing cache for DeckTemplateForNextRound, compared by RowName against the current deck
    /// name on every read.
    /// </summary>
    private DeckTemplate _DeckTemplateForNextRound;

    // Dictionary between the PlayerState(int) to the list of players in that state.
    private Dictionary<int, List<PlayerProfileInstance>> PlayersByState = new Dictionary<int, List<PlayerProfileInstance>>();

    /// <summary>
    /// Profiles keyed by player id. Nothing here removes entries, so each player's profile is
    /// fetched at most once per GameInstance and then reused across data updates.
    /// </summary>
    private Dictionary<string, PlayerProfileInstance> PlayersProfileCache = new Dictionary<string, PlayerProfileInstance>();

    /// <summary>
    /// Assigned only in OnNewDataForGameplay and only while HostId is non-null, so it keeps its
    /// last value if HostId is missing.
    /// </summary>
    public bool IsHost;

    /// <summary>
    /// Set true by LeaveGame and EndGame(true) so ValidateGameState leaves without a popup, and
    /// reset to false after that exit or when the leave or end request fails.
    /// </summary>
    public bool RequestedToLeave;

    /// <summary>
    /// Maps PlayerGameStates to the strings stored as values in the Players dictionary, and is used
    /// in both directions: GetEnumValue when reading and the indexer when writing.
    /// </summary>
    public static DBEnumMap<PlayerGameStates> PlayerGameStatesMap = new DBEnumMap<PlayerGameStates>();

    public string HostId
    {
        get { return this.HostIdFirebase.Value; }
    }

    public string DeckNameForNextRound
    {
        get { return this.DeckNameForNextRoundFirebase.Value; }
    }

    public string GameKey
    {
        get { return this.GameKeyFirebase.Value; }
    }

    public bool AskEllenOnForNextRound
    {
        get { return this.AskEllenOnForNextRoundFirebase.Value; }
    }

    public long StartTime
    {
        get { return this.StartTimeFirebase.Value; }
    }

    public long MaxRounds
    {
        get { return this.MaxRoundsFirebase.Value; }
    }

    public GameStates GameState
    {
        get { return this.GameStateFirebase.ValueAsEnum; }
    }

    /// <summary>
    /// DeckTemplateForNextRound caches the DeckTemplate and looks it up again only when the deck name changes.
    /// This is done since finding it each time we need it is really time consuming and this is so central to the game machine.
    /// </summary>
    public DeckTemplate DeckTemplateForNextRound
    {
        get
        {
            // A new search happens when nothing is cached or the deck name changed: cached "A"
            // with name "B" searches again. A failed search leaves null, so the next read searches
            // again too.
            if (this._DeckTemplateForNextRound == null || this._DeckTemplateForNextRound.RowName != this.DeckNameForNextRound)
            {
                this._DeckTemplateForNextRound = GameData.DecksData.AllDecks.Find((DeckTemplate deck) =>
                {
                    return deck.RowName == this.DeckNameForNextRound;
                });
            }
            Assert.IsNotNull(this._DeckTemplateForNextRound, LC.General, "Failed to find DeckTemplateForNextRound. Deck name: {0}", this.DeckNameForNextRound);

            return this._DeckTemplateForNextRound;
        }
    }

    /// <summary>
    /// Completed rounds in history, plus one while a round is in progress; recomputed on every data
    /// update.
    /// </summary>
    public long CurrentRoundNumber { get; private set; }

    public GameInstance(bool isDummyObject, string pathWithName, string objectName)
        : base(isDummyObject, pathWithName, objectName)
    {
    }

    /// <summary>
    /// The strings are the Firebase child keys, some differing from the property names (DeckName,
    /// AskEllenOn, GameRoundsList). Renaming one changes the path that is read and patched.
    /// </summary>
    public override void SetupChildren()
    {
        this.HostIdFirebase = this.CreateChildObject<FirebaseSingleValue<string>>("HostId");
        this.DeckNameForNextRoundFirebase = this.CreateChildObject<FirebaseSingleValue<string>>("DeckName");
        this.GameKeyFirebase = this.CreateChildObject<FirebaseSingleValue<string>>("GameKey");
        this.AskEllenOnForNextRoundFirebase = this.CreateChildObject<FirebaseSingleValue<bool>>("AskEllenOn");
        this.StartTimeFirebase = this.CreateChildObject<FirebaseSingleValue<long>>("StartTime");
        this.MaxRoundsFirebase = this.CreateChildObject<FirebaseSingleValue<long>>("MaxRounds");
        this.PlayersFirebase = this.CreateChildObject<FirebaseSingleValueDictionary<string>>("Players");
        this.GameStateFirebase = this.CreateChildObject<FirebaseSingleEnumValue<GameStates>>("GameState");
        this.PlayerScores = this.CreateChildObject<FirebaseSingleValueDictionary<long>>("PlayerScores");
        this.GameRound = this.CreateChildObject<GameRoundInstance>("GameRound");
        this.GameRoundsHistory = this.CreateChildObject<FirebaseObjectDictionary<GameRoundInstance>>("GameRoundsList");
    }

    public override void OnNewDataForGameplay()
    {
        base.OnNewDataForGameplay();

        if (this.HostId != null)
        {
            // Compares against the local player's id, so each client works out its own host status
            // from the same shared data.
            this.IsHost = this.HostId == Player.PlayerID;
        }

        // Example: two rounds in history and GameState RoundInProgress gives 3; with RoundEnded it
        // stays 2.
        this.CurrentRoundNumber = this.GameRoundsHistory.Count;
        if (this.GameState == GameStates.RoundInProgress)
        {
            this.CurrentRoundNumber++;
        }

        // The grouping is rebuilt from scratch, so lists returned earlier by GetPlayerByState are
        // not updated afterwards.
        this.PlayersByState.Clear();
        foreach (KeyValuePair<string, string> pair in this.PlayersFirebase)
        {
            string playerId = pair.Key;
            PlayerGameStates state = PlayerGameStatesMap.GetEnumValue(pair.Value, true);

            // Players whose stored string maps to None are left out of every state list.
            if (state == PlayerGameStates.None)
            {
                continue;
            }

            PlayerProfileInstance player = GetPlayerProfile(playerId);
            // The key is the enum cast to int, matching the cast GetPlayerByState uses for
            // lookups.
            List<PlayerProfileInstance> pList = this.PlayersByState.GetOrCreate((int)state, () => { return new List<PlayerProfileInstance>(); });
            pList.Add(player);
        }
    }

    public bool IsFinalRound()
    {
        // Example: MaxRounds 5 is final once CurrentRoundNumber reaches 5. EndRound uses this to
        // choose GameEnded, and JoinPublicGame to refuse a game about to end.
        return this.CurrentRoundNumber >= this.MaxRounds;
    }

    public bool IsTimedOut()
    {
        // StartTime is compared in epoch seconds. Example: start 1000 with a 3600 timeout is timed
        // out once now passes 4600; exactly 4600 is not.
        return this.StartTime + GameData.GamePropertyData.GameTimeoutInSeconds < MfApp.Inst.EpochTimeInSeconds();
    }

    public PlayerGameStates GetPlayerState()
    {
        // With no entry for the local player the result stays None, which CheckGameEnded treats as
        // the game being over for this player.
        PlayerGameStates playerState = PlayerGameStates.None;
        string playerStateString = this.PlayersFirebase.GetOrDefault(Player.PlayerID);
        if(playerStateString != null)
        {
            playerState = PlayerGameStatesMap.GetEnumValue(playerStateString, true);
        }
        return playerState;
    }

    public bool CheckGameEnded(PlayerGameStates playerState)
    {
        // The game counts as over for this client when the shared state is None or the player was
        // kicked, quit or is not listed.
        return this.GameState == GameStates.None
            || playerState == PlayerGameStates.KickedOut
            || playerState == PlayerGameStates.Quit
            || playerState == PlayerGameStates.None;
    }

    /// <summary>
    /// Returns false after taking the client out of the game (home screen) or, for a host short of
    /// players, after requesting EndGame; returns true when play can continue. Callers should stop
    /// on false.
    /// </summary>
    public bool ValidateGameState()
    {
        PlayerGameStates playerState = this.GetPlayerState();

        if (this.CheckGameEnded(playerState))
        {
            string messageToPlayer = null;
            // No popup is shown when the player asked to leave. The first matching case below
            // picks the message.
            if(!this.RequestedToLeave)
            {
                // Display a message to the player.
                if(this.IsHost && this.GameState == GameStates.None)
                {
                    messageToPlayer = Loc.Get("popup_ui__not_enough_players");
                }
                else if (playerState == PlayerGameStates.KickedOut)
                {
                    messageToPlayer = Loc.Get("in_play_ui__kicked_from_game");
                }
                else if(this.GetPlayerByState(PlayerGameStates.Active).Count < this.GetMinimumPlayers())
                {
                    messageToPlayer = Loc.Get("popup_ui__not_enough_players");
                }
                else
                {
                    messageToPlayer = Loc.Get("popup_ui__game_ended");
                }
            }
            // Navigation happens even when no message was chosen. The flag is reset afterwards so
            // a later exit without a request shows its popup again.
            ReturnToHomeSet(messageToPlayer);
            this.RequestedToLeave = false;
            return false;
        }

        // We are the host and we don't have enough players.
        if (this.IsHost && 
            this.GameState != GameStates.NotStarted && 
            this.GameState != GameStates.GameEnded && 
            this.GetPlayerByState(PlayerGameStates.Active).Count < this.GetMinimumPlayers())
        {
            EndGame(false);
            return false;
        }

        return true;
    }

    public static void ReturnToHomeSet(string message = null)
    {
        // Cleared before navigating, so code reached through the navigation no longer sees this
        // game as current.
        Player.GameInstance = null;
        App.Inst.SetManager.GoToSet<HomeSet>(true, (HomeSet homeSet) =>
        {
            if (message != null)
            {
                homeSet.Manager.OpenSet<WarningPopup>((WarningPopup set) =>
                {
                    set.Ok(message);
                });
            }
        }, true);
    }

    public PlayerProfileInstance GetPlayerProfile(string playerId)
    {
        PlayerProfileInstance player;
        // Unknown ids create a temporary profile that fetches its data, without preloading images,
        // and cache it immediately. Callers may get a profile whose data has not arrived yet.
        if (!this.PlayersProfileCache.TryGetValue(playerId, out player))
        {
            // NOTE: We don't want to display the pictures of these players.
            player = PlayerProfileInstance.CreateTempAndFetchData(playerId, kPlayerPictureFakeSet, preloadImages: false);
            this.PlayersProfileCache[playerId] = player;
        }

        return player;
    }


    public override void OnListenerError(NetworkError error)
    {
        base.OnListenerError(error);

        MfLog.Error(LC.firebase, "GameInstance Listener error: {0}", error.Info);
        // Replaces the message shown to the user with the general localized error after logging
        // the raw info.
        error.BodyMessage = Loc.Get("general_error");
    }

    public int GetMinimumPlayers()
    {
        // Example: MinPlayersPerGame 3 with AskEllen on gives 2.
        int minPlayersPerGame = GameData.GamePropertyData.MinPlayersPerGame;
        if(this.AskEllenOnForNextRound)
        {
            minPlayersPerGame--;
        }

        return minPlayersPerGame;
    }

    public IList<PlayerProfileInstance> GetPlayerByState(PlayerGameStates state)
    {
        // Returns the live list from the last rebuild, or the shared empty instance when nobody is
        // in that state, so callers only read it.
        IList<PlayerProfileInstance> players = this.PlayersByState.GetOrDefault((int)state);

        if (players == null)
        {
            players = EmptyArray<PlayerProfileInstance>.Inst;
        }
        
        return players;
    }

    public static string GetPathFromGameKey(string gameKey)
    {
        // Gives the Games/<key> path used by JoinPublicGame and GetFromJoinedGame to root a new
        // instance.
        return RESTWrapper.CombinePath("Games", gameKey);
    }

    /// <summary>
    /// Host action. Collects the new state, deck name, optional selected player and answer number,
    /// updated scores and question number into one dummy object and sends them in a single Patch.
    /// </summary>
    public void StartRound()
    {
        GameInstance dummyGameInst = GameInstance.CreateDummyObject<GameInstance>();
        dummyGameInst.GameStateFirebase.SetDummyValue(GameStates.RoundInProgress);
        dummyGameInst.GameRound.IsOkToOverrideInPatch = true;
        dummyGameInst.GameRound.DeckNameFirebase.SetDummyValue(this.DeckNameForNextRound);

        // Only NamesPlayer decks get a player chosen at random from the currently active players.
        if (this.DeckTemplateForNextRound.DeckType == DeckTypes.NamesPlayer)
        {
            // Pick a random Player.
            IList<PlayerProfileInstance> players = this.GetPlayerByState(PlayerGameStates.Active);
            dummyGameInst.GameRound.SelectedPlayerForRoundFirebase.SetDummyValue(players.GetRandomItem().PlayerId);
        }

        if (this.AskEllenOnForNextRound)
        {
            // Unity's integer Range excludes its upper bound, so with the +1 the value runs from 1
            // to NumberOfEllenAnswers. Example: 4 answers gives 1 to 4.
            dummyGameInst.GameRound.NorsavanAnswerNumberFirebase.SetDummyValue(UnityEngine.Random.Range(0, this.DeckTemplateForNextRound.NumberOfEllenAnswers) + 1);
        }

        // Update the scores for the next round.
        Dictionary<string, long> newScores = new Dictionary<string, long>(this.PlayerScores.Children);
        Dictionary<string, long> roundScores = this.GameRound.GetScoresForRound();
        foreach (var roundScore in roundScores)
        {
            newScores[roundScore.Key] = newScores.GetOrDefault(roundScore.Key, 0) + roundScore.Value;
        }

        dummyGameInst.PlayerScores.IsOkToOverrideInPatch = true;
        dummyGameInst.PlayerScores.SetDummyValue(newScores);

        // Pick the question number for next round.
        long roundNumber;
        // When every question has been used, the assert reports it and any question from 1 to
        // NumberOfQuestions may repeat.
        if (this.GameRoundsHistory.Count >= this.DeckTemplateForNextRound.NumberOfQuestions)
        {
            Assert.Never(LC.General, "Ran out of questions for deck:{0}. NumberOfQuestions:{1}, Rounds completed:{2}", this.DeckTemplateForNextRound.RowName, this.DeckTemplateForNextRound.NumberOfQuestions, this.GameRoundsHistory.Count);
            roundNumber = UnityEngine.Random.Range(1, this.DeckTemplateForNextRound.NumberOfQuestions + 1);
        }
        else
        {
            List<long> selectedQuestions = new List<long>(this.GameRoundsHistory.Count);
            foreach (var pair in this.GameRoundsHistory)
            {
                selectedQuestions.Add(pair.Value.QuestionNumber);
            }
            selectedQuestions.Sort();

            // Draws a rank among the unused numbers, then steps past used ones in sorted order.
            // Example: 5 questions, used {2,4}: draw 1..3; 1 stays 1, 2 becomes 3, 3 becomes 5.
            // This relies on used numbers being distinct and within range.
            roundNumber = UnityEngine.Random.Range(1, this.DeckTemplateForNextRound.NumberOfQuestions + 1 - selectedQuestions.Count);
            for (int i = 0; i < selectedQuestions.Count; i++)
            {
                long selected = selectedQuestions[i];
                if (selected > roundNumber)
                {
                    break;
                }

                roundNumber++;
            }
        }
        dummyGameInst.GameRound.QuestionNumberFirebase.SetDummyValue(roundNumber);

        // Execute the patch,
        LoadingPopup popup = LoadingPopup.Create(1);
        RESTWrapper.Patch(
            "StartRound",
            this,
            dummyGameInst,
            onSuccess: () =>
            {
                popup.Close();
                // Reads Player.GameInstance rather than this, after the patch succeeds.
                PsychAnalytics.TrackRoundStart(
                    Player.GameInstance.DeckTemplateForNextRound.RowName,
                    Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(),
                    Player.GameInstance.HostId,
                    Player.GameInstance.StartTime.ToString(),
                    Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(),
                    Player.GameInstance.MaxRounds.ToString(),
                    Player.GameInstance.CurrentRoundNumber.ToString(),
                    Player.GameInstance.AskEllenOnForNextRound.ToString(),
                    Player.GameInstance.GameRound.QuestionNumber.ToString());
            },
            onError: (NetworkError error) =>
            {
                popup.Close();
                error.BodyMessage = Loc.Get("host_game_ui__host_game_error");
            });
    }

    /// <summary>
    /// Marks the game ended after the final round, otherwise the round ended. Rewrites the whole
    /// history plus the current round under "Round_&lt;n&gt;"; CurrentRoundNumber 3 stores Round_3,
    /// which also makes the next round number 4.
    /// </summary>
    public void EndRound()
    {
        GameInstance dummyGameInst = GameInstance.CreateDummyObject<GameInstance>();
        dummyGameInst.GameStateFirebase.SetDummyValue(Player.GameInstance.IsFinalRound() ? GameStates.GameEnded : GameStates.RoundEnded);
        dummyGameInst.GameRoundsHistory.IsOkToOverrideInPatch = true;
        dummyGameInst.GameRoundsHistory.AddDummyValue(this.GameRoundsHistory);
        dummyGameInst.GameRoundsHistory.AddDummyValue("Round_" + this.CurrentRoundNumber, this.GameRound);

        LoadingPopup popup = LoadingPopup.Create(1);
        RESTWrapper.Patch(
            "EndRound",
            this,
            dummyGameInst,
            onSuccess: () =>
            {
                popup.Close();
                PlayerSelectedOptionInstance ps = Player.GameInstance.GameRound.PlayerSelectedOptionsList.GetOrDefault(Player.PlayerID);
                // Scores go to analytics as plain JSON; UseExtensions false keeps fastJSON type
                // metadata out of the string.
                string scoreString = JSON.Instance.ToJSON(Player.GameInstance.PlayerScores.Children, new JSONParameters { UseExtensions = false });
                PsychAnalytics.TrackRoundComplete(
                    Player.GameInstance.DeckTemplateForNextRound.RowName,
                    Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(),
                    Player.GameInstance.HostId,
                    Player.GameInstance.StartTime.ToString(),
                    Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(),
                    Player.GameInstance.MaxRounds.ToString(),
                    Player.GameInstance.CurrentRoundNumber.ToString(),
                    Player.GameInstance.AskEllenOnForNextRound.ToString(),
                    ps == null ? string.Empty : ps.AnswerType.ToString(),
                    Player.GameInstance.PlayerScores.GetOrDefault(Player.PlayerID).ToString(),
                    scoreString
                );
            },
            onError: (NetworkError error) =>
            {
                popup.Close();
                error.BodyMessage = Loc.Get("in_play_ui__round_end_error");
            });
    }

    /// <summary>
    /// Ends the round and clears GameRound without adding it to history or touching scores, so the
    /// skipped round is not counted in CurrentRoundNumber.
    /// </summary>
    public void SkipRound()
    {
        GameInstance dummyGameInst = GameInstance.CreateDummyObject<GameInstance>();
        dummyGameInst.GameStateFirebase.SetDummyValue(GameStates.RoundEnded);
        dummyGameInst.GameRound.IsOkToOverrideInPatch = true;
        dummyGameInst.GameRound.SetDummyValue(null);

        LoadingPopup popup = LoadingPopup.Create(1);
        RESTWrapper.Patch(
            "Skip_Round",
            this,
            dummyGameInst,
            onSuccess: () =>
            {
                popup.Close();
            },
            onError: (NetworkError error) =>
            {
                popup.Close();
                error.BodyMessage = Loc.Get("in_play_ui__skip_error");
            });
    }

    /// <summary>
    /// Running totals including the current round, computed locally without sending anything.
    /// </summary>
    public Dictionary<string, long> CombinedScores()
    {
        Dictionary<string, long> newScores = new Dictionary<string, long>(this.PlayerScores.Children);
        Dictionary<string, long> roundScores = this.GameRound.GetScoresForRound();
        foreach (var roundScore in roundScores)
        {
            newScores[roundScore.Key] = newScores.GetOrDefault(roundScore.Key, 0) + roundScore.Value;
        }
        return newScores;
    }

    public void LeaveGame()
    {
        // Set before validating, so if the game has already ended the exit happens without a
        // popup. Otherwise the flag stays set while the Quit state is sent.
        this.RequestedToLeave = true;
        if (this.ValidateGameState() == false)
        {
            return;
        }
        
        this.SetPlayerState("leave_game", Player.PlayerID, PlayerGameStates.Quit, onError: (NetworkError error) =>
        {
            this.RequestedToLeave = false;
            error.BodyMessage = Loc.Get("join_game_ui__leave_game_error");
        });
    }

    public void AcceptPendingPlayer(string playerId)
    {
        this.SetPlayerState("accept_pending_player", playerId, PlayerGameStates.Active, onError: (NetworkError error) =>
        {
            error.BodyMessage = Loc.Get("in_play_ui__get_player_error");
        });
    }

    public void RejectPendingPlayer(string playerId)
    {
        // Written locally before the request so the UI shows the rejection at once. If the request
        // fails, the local value stays until the next server data replaces it.
        this.PlayersFirebase.Children[playerId] = GameInstance.PlayerGameStatesMap[PlayerGameStates.KickedOut]; // NOTE: Intentional. We update UI immediately and not wait for server response.
        this.SetPlayerState("reject_pending_player", playerId, PlayerGameStates.KickedOut, onError: (NetworkError error) =>
        {
            error.BodyMessage = Loc.Get("in_play_ui__reject_player_error");
        });
    }

    public void KickPlayer(string playerId)
    {
        LoadingPopup popup = LoadingPopup.Create(1);
        // SetPlayerState opens its own loading popup too, and this one is closed in both
        // callbacks.
        this.SetPlayerState("Kick_player", playerId, PlayerGameStates.KickedOut, onSuccess: () =>
        {
            popup.Close();
            App.Inst.SetManager.OpenSet<WarningPopup>((WarningPopup set) =>
            {
                set.Ok(Loc.Get("in_play_ui__player_kicked_msg", this.GetPlayerProfile(playerId).Name));
            });

        }, onError: (NetworkError error) =>
        {
            popup.Close();
            error.BodyMessage = Loc.Get("in_play_ui__player_kicked_error");
        });
    }

    /// <summary>
    /// Patches only the given player's key inside the Players dictionary and leaves the other
    /// players' entries as they are. The optional callbacks run after the popup closes.
    /// </summary>
    public void SetPlayerState(string nameForLogging, string playerId, PlayerGameStates newState, Action onSuccess = null, Action<NetworkError> onError = null)
    {
        FirebaseSingleValueDictionary<string> dummyPlayers = GameInstance.CreateDummyObject<FirebaseSingleValueDictionary<string>>();
        dummyPlayers.AddDummyValue(playerId, GameInstance.PlayerGameStatesMap[newState]);

        LoadingPopup popup = LoadingPopup.Create(1);
        RESTWrapper.Patch(nameForLogging, this.PlayersFirebase, dummyPlayers, onSuccess: () =>
        {
            popup.Close();
            onSuccess.SafeInvoke();

        }, onError: (NetworkError error) =>
        {
            popup.Close();
            onError.SafeInvoke(error);
        });
    }

    /// <summary>
    /// Ends the game through the web service instead of a patch; on success the player's
    /// joined-game record is cleared. EndGame(false) is used by the host's automatic end.
    /// </summary>
    public void EndGame(bool requestedToLeave = true)
    {
        this.RequestedToLeave = requestedToLeave;
        MfWebServices.EndGame(onSuccess: () =>
        {
            Player.PlayerPrivateInstance.ClearJoinedGame();

        }, onError: (NetworkError error) =>
        {
            this.RequestedToLeave = false;
            error.BodyMessage = Loc.Get("in_play_ui__game_end_error");
        });
    }

    /// <summary>
    /// OverrideData replaces the single MaxRounds value rather than merging into the game node.
    /// </summary>
    public void SetMaxRounds(long maxRounds)
    {
        var dummyInst = CreateDummyObject<FirebaseSingleValue<long>>();
        dummyInst.SetDummyValue(maxRounds);

        LoadingPopup popup = LoadingPopup.Create(1);
        RESTWrapper.OverrideData("Set_Max_Rounds", this.MaxRoundsFirebase, dummyInst, onSuccess: () =>
        {
            popup.Close();
        }, onError: (NetworkError error) =>
        {
            popup.Close();
            error.BodyMessage = Loc.Get("error_messages__max_rounds");
        });
    }

    public void SetAskEllen(bool askEllenOn)
    {
        var dummyInst = CreateDummyObject<FirebaseSingleValue<bool>>();
        dummyInst.SetDummyValue(askEllenOn);

        LoadingPopup popup = LoadingPopup.Create(1);
        RESTWrapper.OverrideData("Set_Ask_Ellen", this.AskEllenOnForNextRoundFirebase, dummyInst, onSuccess: () =>
        {
            popup.Close();
        }, onError: (NetworkError error) =>
        {
            popup.Close();
            error.BodyMessage = Loc.Get("error_messages__deck_change");
        });
    }

    /// <summary>
    /// Deck name and AskEllen change in one patch, so the next round never sees the new deck with
    /// the old setting.
    /// </summary>
    public void ChangeDeck(string deckName, bool askEllenOn)
    {
        GameInstance dummyInst = GameInstance.CreateDummyObject<GameInstance>();
        dummyInst.DeckNameForNextRoundFirebase.SetDummyValue(deckName);
        dummyInst.AskEllenOnForNextRoundFirebase.SetDummyValue(askEllenOn);

        LoadingPopup popup = LoadingPopup.Create(1);
        RESTWrapper.Patch("Change_Deck", this, dummyInst, onSuccess: () =>
        {
            popup.Close();
        }, onError: (NetworkError error) =>
        {
            popup.Close();
            error.BodyMessage = Loc.Get("error_messages__");
        });
    }

    /// <summary>
    /// New games start with the medium round count. The returned instance becomes the current game
    /// and starts listening before the joined-game record is saved.
    /// </summary>
    public static void CreatePublicGame(string deckName, bool askEllenOn)
    {
        LoadingPopup bip = LoadingPopup.Create(1);
        MfWebServices.CreateGame(deckName, askEllenOn, GameData.GamePropertyData.MediumMaxRounds, (newGameInst) =>
        {
            bip.Close();

            Player.GameInstance = (GameInstance)newGameInst;
            Player.GameInstance.AddListener();

            Player.PlayerPrivateInstance.SetJoinedGame(Player.GameInstance.GameKey, onSuccess: () =>
            {
            }, onError: (NetworkError error) =>
            {
                error.BodyMessage = Loc.Get("home_ui__match_creation_error");
            });

        }, (error) =>
        {
            bip.Close();
            error.BodyMessage = Loc.Get("home_ui__match_creation_error");
            return;
        });
    }

    public static void JoinPublicGame(string publicCode)
    {
        // Lowercased so the code entered matches the stored key regardless of case.
        publicCode = publicCode.ToLower();
        GameInstance newGameInst = GameInstance.CreateRootObject<GameInstance>(GetPathFromGameKey(publicCode), publicCode);

        LoadingPopup bip = LoadingPopup.Create(1);
        // Fetches the game once and checks it before the player is added anywhere.
        newGameInst.RefreshDataFromServer("JoinGame", onSuccess: () =>
        {
            bip.Close();

            // Counts only active players, so pending or waiting players do not fill the game.
            if (newGameInst.GetPlayerByState(PlayerGameStates.Active).Count >= GameData.GamePropertyData.MaxPlayersPerGame)
            {
                PsychAnalytics.TrackJoinGameFailure("game is full");
                App.Inst.SetManager.OpenSet<WarningPopup>((WarningPopup set) =>
                {
                    set.Ok(Loc.Get("popup_ui__full_game"));
                });
                return;
            }

            // A game on its final round is refused as well as one that has ended, using the data
            // just fetched.
            if(newGameInst.GameState == GameStates.GameEnded || newGameInst.IsFinalRound())
            {
                PsychAnalytics.TrackJoinGameFailure("game is ending");
                App.Inst.SetManager.OpenSet<WarningPopup>((WarningPopup set) =>
                {
                    set.Ok(Loc.Get("popup_ui__game_ended_join"));
                });
                return;
            }

            // The joined-game record is saved first, then the player is added as Pending to a
            // lobby or Waiting to a game in progress. Only after both succeed does it become the
            // current game and start listening.
            Player.PlayerPrivateInstance.SetJoinedGame(publicCode, onSuccess: () =>
            {
                newGameInst.SetPlayerState(
                    "JoinGame_Add_To_Players_List",
                    Player.PlayerID,
                    newGameInst.GameState == GameStates.NotStarted ? PlayerGameStates.Pending : PlayerGameStates.Waiting,
                    onSuccess: () =>
                    {
                        Player.GameInstance = newGameInst;
                        Player.GameInstance.AddListener();

                        PsychAnalytics.TrackSucceedInJoiningAGame(
                            newGameInst.DeckTemplateForNextRound.RowName,
                            newGameInst.DeckTemplateForNextRound.IsUnlocked.ToString(),
                            newGameInst.HostId,
                            newGameInst.StartTime.ToString(),
                            newGameInst.GetPlayerByState(PlayerGameStates.Active).Count.ToString(),
                            newGameInst.MaxRounds.ToString());

                    }, onError: (NetworkError error) =>
                    {
                        PsychAnalytics.TrackJoinGameFailure("failed to add Player to list");
                        error.BodyMessage = Loc.Get("join_game_ui__join_game_error");
                        return;
                    });

            }, (error) =>
            {
                PsychAnalytics.TrackJoinGameFailure("failed to join game");
                error.BodyMessage = Loc.Get("join_game_ui__join_game_error");
                return;
            });

        }, (error) =>
        {
            bip.Close();
            // JsonNull means no game exists under this code. The error is consumed and replaced by
            // a bad-code popup.
            if (error.Type == ErrorTypes.JsonNull) // Child doesn't exist.
            {
                error.Consume();
                PsychAnalytics.TrackJoinGameFailure("Player entered bad game key");
                App.Inst.SetManager.OpenSet<WarningPopup>((WarningPopup set) =>
                {
                    set.Ok(Loc.Get("join_game_ui__bad_code_error"));
                });
            }
            else
            {
                error.BodyMessage = Loc.Get("join_game_ui__join_game_error");
            }
        });
    }

    /// <summary>
    /// Restores the game saved in the player's joined-game record. onSuccess receives null when no
    /// game is recorded or its node no longer exists, and onError is used only for other failures.
    /// </summary>
    public static void GetFromJoinedGame(Action<GameInstance> onSuccess, Action<NetworkError> onError)
    {
        string joinedGame = Player.PlayerPrivateInstance.JoinedGame;
        if (string.IsNullOrEmpty(joinedGame))
        {
            onSuccess.SafeInvoke(null);
            return;
        }

        GameInstance newGameInst = GameInstance.CreateRootObject<GameInstance>(GetPathFromGameKey(joinedGame), joinedGame);
        newGameInst.RefreshDataFromServer("Update_From_Joined_Game", onSuccess: () =>
        {
            onSuccess.SafeInvoke(newGameInst);

        }, onError: (NetworkError error) =>
        {
            if (error.Type == ErrorTypes.JsonNull) // Child doesn't exist.
            {
                error.Consume();
                onSuccess.SafeInvoke(null);
                return;
            }
            onError.SafeInvoke(error);
        });
    }
}
