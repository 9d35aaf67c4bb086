/*
 * Shows the game's winner or tied winners. ShowWinners adds each active player's round score to
 * their total and keeps every player tied at the top. RefreshPlayerInfo builds the name line and
 * chooses single-winner or tie text. Update keeps checking those players and refreshes once none
 * still has HasTempData, then stops. Continue or back opens GameResultsSet.
 */
using System.Collections.Generic;
using System.Text;
using MfUnity.Localization;
using UnityEngine;
using UnityEngine.UI;

public class WinnerSet : Set
{
    public GameObject WinnerPanel;
    public Image PsychedImage;
    public Text WinnerText;
    public Text WinText;

    /// <summary>
    /// Top scorers' ids mapped to their profile versions at ShowWinners time; null once their info
    /// has been refreshed.
    /// </summary>
    private Dictionary<string, int> WaitForPlayerVersion;

    public override void Update()
    {
        base.Update();

        // there may be a timing issue where you leave the game while this set is open
        if (Player.GameInstance == null)
        {
            GameInstance.ReturnToHomeSet(Loc.Get("popup_ui__game_ended"));
            return;
        }

        if (WaitForPlayerVersion != null)
        {
            var allUpdated = true;
            foreach (var kvp in WaitForPlayerVersion)
            {
                var waitingPlayer = Player.GameInstance.GetPlayerProfile(kvp.Key);
                // A profile that cannot be found counts as updated and does not hold up the
                // refresh.
                if (waitingPlayer != null && waitingPlayer.HasTempData)
                {
                    allUpdated = false;
                    break;
                }
            }

            if (allUpdated)
            {
                RefreshPlayerInfo();
                WaitForPlayerVersion = null;
            }
        }
    }

    public void ShowWinners()
    {
        // there may be a timing issue where you leave the game while this set is open
        if (Player.GameInstance == null)
        {
            GameInstance.ReturnToHomeSet(Loc.Get("popup_ui__game_ended"));
            return;
        }

        Handheld.Vibrate();
        
        WaitForPlayerVersion = new Dictionary<string, int>();

        var roundScores = Player.GameInstance.GameRound.GetScoresForRound();
        var players = Player.GameInstance.GetPlayerByState(PlayerGameStates.Active);
        var highScorePlayers = new List<PlayerProfileInstance>();
        // Starts at 0 and uses >= so ties are kept. Example: A 12, B 15, C 15 adds A, then B
        // clears A and is added, then C is added, leaving B and C.
        long highScore = 0;

        foreach (var player in players)
        {
            // A null round-score map counts as 0 for everyone.
            var score = roundScores == null ? 0 : roundScores.GetOrDefault(player.PlayerId, 0);
            score += Player.GameInstance.PlayerScores.GetOrDefault(player.PlayerId);

            if (score >= highScore)
            {
                if (score > highScore)
                    highScorePlayers.Clear();
                
                highScorePlayers.Add(player);
                highScore = score;
            }
        }

        WaitForPlayerVersion = new Dictionary<string, int>();
        foreach (var highScorePlayer in highScorePlayers)
        {
            WaitForPlayerVersion[highScorePlayer.PlayerId] = highScorePlayer.Version;
        }

        RefreshPlayerInfo();

        PsychAudio.Inst.PlayOnce("ScoreCard");
    }

    private void RefreshPlayerInfo()
    {
        if (WaitForPlayerVersion != null)
        {
            var index = 0;
            var stringBuilder = new StringBuilder();
            PlayerProfileInstance player1 = null;

            foreach (var kvp in WaitForPlayerVersion)
            {
                var player = Player.GameInstance.GetPlayerProfile(kvp.Key);
                if (player == null)
                    continue;
                    
                // The first name is appended plainly, the last with " and ", and the others with
                // ", ". Example: "A, B and C".
                if (index == 0)
                {
                    stringBuilder = stringBuilder.Append(player.Name);
                    player1 = player;
                }
                else if (index == WaitForPlayerVersion.Count - 1)
                    stringBuilder.Append(" and " + player.Name);
                else
                    stringBuilder.Append(", " + player.Name);

                index++;
            }

            // For a single winner, a face picture is shown in place of WinnerPanel when one is
            // set.
            if (index == 1)
            {
                if (!string.IsNullOrEmpty(player1.PsychFacePicture))
                {
                    PsychedImage.SetSprite(player1.GetPsychFaceSprite());
                    WinnerPanel.SetActive(false);
                }
                else 
                    WinnerPanel.SetActive(true);

                WinText.text = Loc.Get("score_ui__player_wins");
            }
            else if (index > 1)
            {
                WinnerPanel.SetActive(true);
                WinText.text = Loc.Get("score_ui__players_tie");
            }

            WinnerText.text = stringBuilder.ToString();
        }
    }

    public void OnContinueClicked()
    {
        // AllTogether groups the close and the open of the results set.
        using (Manager.AllTogether())
        {
            CloseSet();
            Manager.OpenSet<GameResultsSet>(set => set.ShowResults());
        }
    }

    public override void OnBackClicked()
    {
        OnContinueClicked();
    }
}
