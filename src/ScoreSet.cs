/*
 * Drives the between-rounds score screen of a multiplayer round game. Update watches the shared
 * game instance's version and rebuilds the score list whenever it changes. ShowAnswerTimes is
 * called from outside to fill in the answer breakdown, the players listed by GetPsychsForRound,
 * the leader line and the round counter. Each list reuses cached UI items by index, creates new
 * ones from ResourceCache only when a list grows, and hides leftover items. For the host, the
 * screen also asks about each pending player and starts the next round once every active player is
 * ready and no one is pending.
 */
using System;
using System.Collections.Generic;
using Core.Analytics;
using fastJSON;
using Firebase;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ScoreSet : Set
{
    public GameObject ReadyButtonPanel;
    public GameObject PsychedPanel;
    public GameObject[] WaitingPanels;
    public GameObject ChangeDeckButton;
    public GameObject OptionsButton;

    public RectTransform PlayerPsychedAnchor;
    public RectTransform AnswerAnchor;
    public RectTransform PlayerAnchor;
    public RectTransform DotsAnchor;
    public ScrollRect ContentScroll;

    public Text ReadyButtonText;
    public Text YouPsychedText;
    public Text LeaderText;
    public Text ReadyPreviewText;
    public Text RoundCounter;

    public UIAnimGroup UIAnimGroup;

    /// <summary>
    /// Index-aligned with GetAllSelectableOptions; items are hidden rather than destroyed, so this
    /// list only grows.
    /// </summary>
    private readonly List<AnswerItem> AnswerItemsCache = new List<AnswerItem>();
    /// <summary>
    /// Created lazily: the first list backs ShowPsychedPlayers and the second backs
    /// ShowPlayerScores, each reused by index.
    /// </summary>
    private List<PlayerItem> PlayerPsychedItems;
    private List<PlayerItem> PlayerItems;

    /// <summary>
    /// False until the score list is scrolled into view; while false, score animations are
    /// collected into UIAnimGroup instead of played. ShowAnswerTimes resets it.
    /// </summary>
    private bool ScoreAnimTriggered;

    /// <summary>
    /// At most one host popup is open at a time, and CurrentPendingPlayer holds the id it is asking
    /// about.
    /// </summary>
    private WarningPopup PendingPlayerPopup;
    private string CurrentPendingPlayer;
    /// <summary>
    /// Last game instance version seen; 0 means no instance.
    /// </summary>
    private int CurrentGameInstVersion;
    /// <summary>
    /// Ids the host has accepted, created on the first accept, so that UpdatePendingPlayerPopup
    /// does not offer them again.
    /// </summary>
    private HashSet<string> AcceptedPendingPlayers;

    protected override void Initialize()
    {
        base.Initialize();

        // animated dots
        var dotsPanel = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "AnimatedDots"));
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position under the new parent.
        dotsPanel.transform.SetParent(DotsAnchor, false);
        dotsPanel.SetActive(true);
    }

    protected override void CloseSet()
    {
        base.CloseSet();
        // Also closes any host popup so it does not outlive this screen.
        ClearCurrentPendingPlayer();
    }

    public override void Update()
    {
        base.Update();

        // Runs only while this set is the current one, so a hidden score screen does no
        // refreshing.
        if (Manager.CurrentSet == this)
        {
            if (Player.GameInstance == null)
            {
                // Example: after version 5 the instance disappears; the version is set to 0 and
                // ShowPlayerScores runs once to return home, and the > 0 check keeps this from
                // repeating every frame.
                if (CurrentGameInstVersion > 0)
                {
                    CurrentGameInstVersion = 0;
                    ShowPlayerScores();
                }
            }
            else
            {
                // Any version change, not only an increase, triggers a rebuild.
                if (CurrentGameInstVersion != Player.GameInstance.Version)
                {
                    CurrentGameInstVersion = Player.GameInstance.Version;
                    ShowPlayerScores();
                }

                // update pending player dialogue
                UpdatePendingPlayerPopup();
            }
        }
    }

    private void ClearCurrentPendingPlayer()
    {
        // Unity's object truth test is false for a destroyed popup as well as for null.
        if (PendingPlayerPopup)
            Manager.CloseSet(PendingPlayerPopup);

        CurrentPendingPlayer = null;
        PendingPlayerPopup = null;
    }

    private void UpdateAcceptedPendingPlayers()
    {
        if (Player.GameInstance == null || AcceptedPendingPlayers == null)
            return;

        // Quit players are dropped from the accepted set, so their id no longer blocks a later
        // prompt.
        foreach (var quitPlayer in Player.GameInstance.GetPlayerByState(PlayerGameStates.Quit))
            AcceptedPendingPlayers.Remove(quitPlayer.PlayerId);
    }

    private void UpdatePendingPlayerPopup()
    {
        if (Player.GameInstance == null)
            return;

        // this only applies for the host
        if (Player.GameInstance.HostId != Player.PlayerID)
            return;

        if (IsFinalRound())
            return;

        // Keeps the open popup while its player is still pending in the Firebase state map. If the
        // popup was closed, or the player was accepted, rejected or left, the code falls through
        // to clear it and pick the next player.
        if (PendingPlayerPopup &&
            !string.IsNullOrEmpty(CurrentPendingPlayer) &&
            Player.GameInstance.PlayersFirebase.GetOrDefault(CurrentPendingPlayer) == GameInstance.PlayerGameStatesMap[PlayerGameStates.Pending])
            return;

        UpdateAcceptedPendingPlayers();
        ClearCurrentPendingPlayer();

        // Takes the first pending player whose profile has no HasTempData and who has not been
        // accepted already; when none matches, no popup is opened.
        var nextPendingPlayer = Player.GameInstance.GetPlayerByState(PlayerGameStates.Pending).FindNoLinq(player => !player.HasTempData && (AcceptedPendingPlayers == null || !AcceptedPendingPlayers.Contains(player.PlayerId)));
        if (nextPendingPlayer == null)
            return;

        CurrentPendingPlayer = nextPendingPlayer.PlayerId;
        // Both callbacks read CurrentPendingPlayer when clicked and re-check that the player is
        // still pending, so a click after the state has changed does nothing.
        PendingPlayerPopup = App.Inst.SetManager.OpenImmediate<WarningPopup>(set =>
        {
            set.Confirm(Loc.Get("score_ui__accept_player", nextPendingPlayer.Name),
                () =>
                {
                    if (Player.GameInstance != null && Player.GameInstance.PlayersFirebase.GetOrDefault(CurrentPendingPlayer) == GameInstance.PlayerGameStatesMap[PlayerGameStates.Pending])
                    {
                        Player.GameInstance.AcceptPendingPlayer(CurrentPendingPlayer);
                        if (AcceptedPendingPlayers == null)
                            AcceptedPendingPlayers = new HashSet<string>();
                        // Recording the id removes this player from the search above on later
                        // frames.
                        AcceptedPendingPlayers.Add(CurrentPendingPlayer);
                    }
                },
                () =>
                {
                    if (Player.GameInstance != null && Player.GameInstance.PlayersFirebase.GetOrDefault(CurrentPendingPlayer) == GameInstance.PlayerGameStatesMap[PlayerGameStates.Pending])
                        Player.GameInstance.RejectPendingPlayer(CurrentPendingPlayer);
                },
                Loc.Get("score_ui__accept"), Loc.Get("score_ui__reject"));
        });
    }

    public void ShowAnswerTimes()
    {
        // one of the players may have left the game
        if (Player.GameInstance == null || Player.GameInstance.CheckGameEnded(Player.GameInstance.GetPlayerState()))
        {
            GameInstance.ReturnToHomeSet(Loc.Get("popup_ui__game_ended"));
            return;
        }

        // reset score animation
        ScoreAnimTriggered = false;

        // answer breakdown
        if (Player.GameInstance.GameRound.PlayerEnteredOptionList.Count > 0)
        {
            // up the counts of the various answer options
            var countMap = new Core.Collections.Dictionary<AnswerTypes, string, int>();
            // Counts picks per (type, key). Example: two players picked the correct answer and one
            // picked player X's answer, giving (CorrectAnswer, key)→2 and (type, X)→1. Options
            // that nobody picked read 0 through GetOrDefault.
            foreach (var kvp in Player.GameInstance.GameRound.PlayerSelectedOptionsList)
            {
                var playerSelectedInst = kvp.Value;
                var key = new Core.Collections.Tuple<AnswerTypes, string>(playerSelectedInst.AnswerType, playerSelectedInst.AnswerKey);
                countMap[key] = countMap.GetOrDefault(key, 0) + 1;
            }

            var selectedPlayer = Player.GameInstance.GameRound.GetSelectedPlayerForRound();

            // get the complete list of answer options
            var options = Player.GameInstance.GameRound.GetAllSelectableOptions();
            for (var i = 0; i < options.Count; i++)
            {
                var option = options[i];
                // GetOrDefault returns null past the end of the cache, which causes a new item to
                // be created and appended.
                var answerItem = AnswerItemsCache.GetOrDefault(i);
                if (!answerItem)
                {
                    answerItem = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "AnswerTimesItem")).GetComponent<AnswerItem>();
                    answerItem.Initialize(AnswerAnchor);
                    AnswerItemsCache.Add(answerItem);
                }

                answerItem.SetAnswer(option);
                answerItem.SetCount(countMap.GetOrDefault(option.AnswerType, option.AnswerKey, 0));
                // An option is marked correct if it is the real answer, or if its key is the id of
                // the round's selected player.
                bool isCorrect = option.AnswerType == AnswerTypes.CorrectAnswer ||
                        (selectedPlayer != null && option.AnswerKey == selectedPlayer.PlayerId);
                answerItem.SetCorrect(isCorrect);
                answerItem.SetNorsavan(option.AnswerType == AnswerTypes.Norsavan);
                answerItem.gameObject.SetActive(true);
            }

            // disable unused answer items
            for (var i = options.Count; i < AnswerItemsCache.Count; i++)
                AnswerItemsCache[i].gameObject.SetActive(false);

            // The psyched panel appears only when at least one player entered an option this
            // round.
            ShowPsychedPlayers();
            PsychedPanel.SetActive(true);
        }
        else
        {
            PsychedPanel.SetActive(false);
        }

        // These steps use Player.GameInstance, which the guard at the top has already checked.
        SetRoundText();
        UpdateRoundCounter();
        ShowReadyButtonPanel();
        OptionsButton.SetActive(!IsFinalRound());
    }

    private void ShowPsychedPlayers()
    {
        if (PlayerPsychedItems == null)
            PlayerPsychedItems = new List<PlayerItem>();

        // The same index-reuse scheme as the answer items, applied to the players
        // GetPsychsForRound returns for the local player.
        var playersInRound = Player.GameInstance.GameRound.GetPsychsForRound(Player.PlayerID);
        var index = 0;
        foreach (var player in playersInRound)
        {
            // create and setup player items as needed
            var item = PlayerPsychedItems.GetOrDefault(index++);
            if (item == null)
            {
                item = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "PlayerItem")).GetComponent<PlayerItem>();
                item.Initialize(PlayerPsychedAnchor);
                PlayerPsychedItems.Add(item);
            }

            item.SetPlayer(player);
            item.gameObject.SetActive(true);
        }

        // disable unused items
        for (; index < PlayerPsychedItems.Count; index++)
            PlayerPsychedItems[index].gameObject.SetActive(false);

        // The count chooses the nobody, single or plural key. A separate set of keys is used when
        // the local player is the round's selected player.
        long yourPsychedText = playersInRound.Count;
        var selectedPlayer = Player.GameInstance.GameRound.GetSelectedPlayerForRound();
        if (selectedPlayer != null && selectedPlayer.PlayerId == Player.PlayerID)
        {
            if (yourPsychedText <= 0)
                YouPsychedText.text = Loc.Get("score_ui__your_answer_nobody", yourPsychedText);
            else if (yourPsychedText == 1)
                YouPsychedText.text = Loc.Get("score_ui__your_answer_single", yourPsychedText);
            else
                YouPsychedText.text = Loc.Get("score_ui__your_answer_plural", yourPsychedText);
        }
        else
        {
            if (yourPsychedText <= 0)
                YouPsychedText.text = Loc.Get("score_ui__you_syched_text_nobody", yourPsychedText);
            else if (yourPsychedText == 1)
                YouPsychedText.text = Loc.Get("score_ui__you_psyched_text_singular", yourPsychedText);
            else
                YouPsychedText.text = Loc.Get("score_ui__you_psyched_text", yourPsychedText);
        }
    }

    private void SetRoundText()
    {
        // get all player scores and find max
        var combinedScores = Player.GameInstance.CombinedScores();

        // Starts at 0 and takes the highest combined score. Every player at that value becomes a
        // leader. Example: {A:5, B:5, C:2} gives leaders A and B and the tied text. An empty score
        // map gives empty text.
        long maxScore = 0;
        foreach (var score in combinedScores)
            maxScore = Math.Max(maxScore, score.Value);

        var leaders = new List<string>();
        foreach (var score in combinedScores)
        {
            if (score.Value >= maxScore)
                leaders.Add(score.Key);
        }

        // set initial leader text
        if (IsFinalRound())
            LeaderText.text = string.Empty;
        else if (leaders.Count <= 0)
            LeaderText.text = string.Empty;
        else if (leaders.Count == 1)
            LeaderText.text = Loc.Get("score_ui__one_player_lead", Player.GameInstance.GetPlayerProfile(leaders[0]).Name);
        else if (leaders.Count == 2)
        {
            var player1 = Player.GameInstance.GetPlayerProfile(leaders[0]).Name;
            // With exactly two leaders, Count - 1 is index 1.
            var player2 = Player.GameInstance.GetPlayerProfile(leaders[leaders.Count - 1]).Name;
            LeaderText.text = Loc.Get("score_ui__tied_lead", player1, player2);
        }
        else
            LeaderText.text = Loc.Get("score_ui__big_tie", leaders.Count);

        // set preview text
        ReadyPreviewText.gameObject.SetActive(!IsFinalRound());
        // In the final round the button leads to results instead of readying up, and the preview
        // text is hidden.
        ReadyButtonText.text = IsFinalRound() ? Loc.Get("score_ui__results") : Loc.Get("score_ui__ready");
    }

    private void UpdateRoundCounter()
    {
        RoundCounter.text = Loc.Get("score_ui__round_counter", Player.GameInstance.CurrentRoundNumber, Player.GameInstance.MaxRounds);
    }

    /// <summary>
    /// Rebuilds the player score list, mirrors round-state changes and, for the host, may start the
    /// next round. It runs whenever Update sees a new instance version.
    /// </summary>
    private void ShowPlayerScores()
    {
        // there may be a timing issue where you leave the game while a round is continuing
        if (Player.GameInstance == null)
        {
            GameInstance.ReturnToHomeSet(Loc.Get("popup_ui__game_ended"));
            return;
        }

        // but we may also have left because the game ended
        if (Player.GameInstance.GameState == GameStates.GameEnded && !Player.GameInstance.IsFrozen)
            Player.GameInstance.FreezeObject();

        // update our version
        CurrentGameInstVersion = Player.GameInstance.Version;

        // if get player scores is called after a round has ended, we should validate state here
        if (Player.GameInstance.GameState != GameStates.GameEnded && !Player.GameInstance.ValidateGameState())
            return;

        // show or hide based on if it's the final round
        ChangeDeckButton.SetActive(Player.GameInstance.HostId == Player.PlayerID && !IsFinalRound());

        // bring the user back if we changed state
        if (Player.GameInstance.GameState != GameStates.GameEnded && Player.GameInstance.GameState != GameStates.RoundEnded)
        {
            using (Manager.AllTogether())
            {
                CloseSet();
                Manager.OpenSet<QuestionAnswerSet>(qaSet => qaSet.ClearOldAnswers());
            }

            return;
        }

        if (PlayerItems == null)
            PlayerItems = new List<PlayerItem>();

        var players = Player.GameInstance.GetPlayerByState(PlayerGameStates.Active);
        var roundScores = Player.GameInstance.GameRound.GetScoresForRound();

        var sortedItems = new List<Core.Collections.Tuple<PlayerProfileInstance, long, long>>();
        foreach (var player in players)
            sortedItems.Add(new Core.Collections.Tuple<PlayerProfileInstance, long, long>(player, roundScores.GetOrDefault(player.PlayerId, 0), Player.GameInstance.PlayerScores.GetOrDefault(player.PlayerId)));

        // sort based on total score
        sortedItems.Sort((a, b) => (b.Item2 + b.Item3).CompareTo(a.Item2 + a.Item3));

        var scoreAnims = new List<UIAnim>();
        var index = 0;
        for (; index < sortedItems.Count; index++)
        {
            var tuple = sortedItems[index];

            var item = PlayerItems.GetOrDefault(index);
            if (item == null)
            {
                item = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "PlayerResultsItem")).GetComponent<PlayerItem>();
                item.Initialize(PlayerAnchor);
                PlayerItems.Add(item);
            }

            item.SetPlayer(tuple.Item1);
            item.SetScore(tuple.Item2, tuple.Item3);
            item.SetReady(IsPlayerReady(tuple.Item1.PlayerId));

            // After the scroll trigger, only items that were hidden animate when shown. Before it,
            // every animation is collected for UIAnimGroup.
            if (ScoreAnimTriggered)
            {
                if (!item.gameObject.activeSelf)
                    item.UIAnim.Animate();
            }
            else
                scoreAnims.Add(item.UIAnim);

            item.gameObject.SetActive(true);
        }

        for (; index < PlayerItems.Count; index++)
            PlayerItems[index].gameObject.SetActive(false);

        // update button stuff once we're ready
        if (IsPlayerReady(Player.PlayerID) && Player.GameInstance.GameState != GameStates.GameEnded)
        {
            if (Player.GameInstance.HostId == Player.PlayerID)
            {
                var startNextRound = true;
                foreach (var player in players)
                {
                    if (!IsPlayerReady(player.PlayerId))
                    {
                        startNextRound = false;
                        break;
                    }
                }

                // Any pending player holds back the next round until the host accepts or rejects
                // them.
                if (Player.GameInstance.GetPlayerByState(PlayerGameStates.Pending).Count > 0)
                    startNextRound = false;

                if (startNextRound)
                    Player.GameInstance.StartRound();
            }
            ShowWaitingPanel();
        }

        // Hands the collected animations to the group so OnContentScrolled can play them together.
        if (!ScoreAnimTriggered)
            UIAnimGroup.SetUIAnims(scoreAnims.ToArray());
    }

    private bool IsPlayerReady(string playerId)
    {
        // A null ready map means nobody is ready yet.
        return Player.GameInstance.GameRound.PlayersReadyForNextRound != null && Player.GameInstance.GameRound.PlayersReadyForNextRound.ContainsKey(playerId);
    }

    private bool IsFinalRound()
    {
        return Player.GameInstance.IsFinalRound();
    }
    
    private void ShowReadyButtonPanel()
    {
        ReadyButtonPanel.SetActive(true);
        foreach (var panel in WaitingPanels)
            panel.SetActive(false);
    }

    private void ShowWaitingPanel()
    {
        ReadyButtonPanel.SetActive(false);
        foreach (var panel in WaitingPanels)
            panel.SetActive(true);
    }

    public void OnContentScrolled()
    {
        if (!ScoreAnimTriggered)
        {
            // endPos is the viewport height plus the scroll offset, i.e. how far down the content
            // is visible. yPos is the absolute y of PlayerAnchor in the content. Example: viewport
            // 800 scrolled 300 gives 1100, and an anchor at 1000 triggers the animation once.
            var endPos = ContentScroll.viewport.rect.height + ContentScroll.content.anchoredPosition.y;
            var yPos = Mathf.Abs(ContentScroll.ChildPosInContentRect(PlayerAnchor.gameObject).y);
            if (endPos > yPos)
            {
                UIAnimGroup.Animate();
                ScoreAnimTriggered = true;
            }   
        }
    }

    public void OnReadyClicked()
    {
        // Once the game has ended, the button leads to WinnerSet and sends game-end analytics.
        if (Player.GameInstance.GameState == GameStates.GameEnded)
        {
            using (Manager.AllTogether())
            {
                CloseSet();
                Manager.OpenSet<WinnerSet>(set => set.ShowWinners());

                var jsonParams = new JSONParameters();
                // In fastJSON, turning extensions off leaves type metadata out of the serialized
                // scores.
                jsonParams.UseExtensions = false;
                var scoresJson = JSON.Instance.ToJSON(Player.GameInstance.PlayerScores.Children, jsonParams);
                PsychAnalytics.TrackGameEndsFromRounds(Player.GameInstance.DeckTemplateForNextRound.RowName,
                    Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(), Player.GameInstance.HostId,
                    Player.GameInstance.StartTime.ToString(), Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(), 
                    Player.GameInstance.MaxRounds.ToString(), Player.GameInstance.PlayerScores.GetOrDefault(Player.PlayerID).ToString(), scoresJson);
            }
            return;
        }

        // Readying happens once. The waiting panel appears when ShowPlayerScores next sees this
        // player in the ready map.
        if (!IsPlayerReady(Player.PlayerID))
        {
            Player.GameInstance.GameRound.MarkReady();
            PsychAnalytics.TrackPlayerReadysUp(Player.GameInstance.DeckTemplateForNextRound.RowName,
                Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(), Player.GameInstance.HostId,
                Player.GameInstance.StartTime.ToString(), Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(), 
                Player.GameInstance.MaxRounds.ToString(), Player.GameInstance.CurrentRoundNumber.ToString(),
                Player.GameInstance.AskEllenOnForNextRound.ToString());
        }
    }

    public void OnChangeDeckClicked()
    {
        Manager.OpenSet<ChangeDeckSet>();
    }

    public void OnOptionsClicked()
    {
        Manager.OpenSet<OptionsPopup>();
    }
    
    public override void OnBackClicked()
    {
        // treat this as a ready click when it's the final round
        if (IsFinalRound())
            OnReadyClicked();
        else
            OnOptionsClicked();
    }
}
