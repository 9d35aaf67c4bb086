/*
 * Builds the end-of-game statistics screen from the current game's round history in three
 * categories: most psychs, got psyched and most correct. Each category is tallied per player ID
 * and reduced to the players tied at the highest value. It is then shown as one stat item per
 * active player in that top set. Stat items are pooled in a list and handed out by a single
 * running index across all three categories, so items are reused between calls and any left over
 * are hidden. Going back ends the game for the host or leaves it for others, then returns home.
 */
using Code.Game.Networking;
using Core.Analytics;
using Firebase;
using IAP;
using System.Collections.Generic;
using Code.Plugins.MoPubPlugin;
using UnityEngine;
using MfUnity;
using MfUnity.UI.UIAnim;
using MfUnity.Localization;
using MfUnity.Extensions;

#pragma warning disable 168,219
#pragma warning disable 1591

public class GameResultsSet : Set
{
    public RectTransform MostPsychsAnchor;
    public RectTransform GotPsychedAnchor;
    public RectTransform MostCorrectAnchor;

    /// <summary>
    /// Pool of stat items reused across calls to ShowResults; it only grows.
    /// </summary>
    private List<PlayerItem> PlayerItems = new List<PlayerItem>();

    public void ShowResults()
    {
        // Without a game there is nothing to tally, so the player is sent home with a game-ended
        // message instead.
        if (Player.GameInstance == null)
        {
            GameInstance.ReturnToHomeSet(Loc.Get("popup_ui__game_ended"));
            return;
        }

        IList<PlayerProfileInstance> playerList = Player.GameInstance.GetPlayerByState(PlayerGameStates.Active);

        // Shared across all three categories, so each category's items start after the previous
        // one's; e.g. one top psycher and two tied got-psyched players use items 0, 1 and 2.
        int index = 0;

        // STATISTICS

        // MOST PSYCHS
        Dictionary<string, long> mostPsych = GetTopPlayers(GetGameTotalPsychs());

        foreach (PlayerProfileInstance profile in playerList)
        {
            // Players missing from the active list are skipped even if they lead a category, and a
            // tie produces one item per tied player.
            if (!mostPsych.ContainsKey(profile.PlayerId))
            {
                continue;
            }

            PlayerItem playerItem = GetOrCreatePlayerItem(index++);

            playerItem.Initialize(MostPsychsAnchor);
            playerItem.SetPlayer(profile);
            long score = mostPsych.GetOrDefault(profile.PlayerId);
            playerItem.SetScore(score, score);
            playerItem.gameObject.SetActive(true);
        }

        // GOT PSYCHED
        Dictionary<string, long> gotPsyched = GetTopPlayers(GetGameTotalGotPsyched());

        foreach (PlayerProfileInstance profile in playerList)
        {
            if (!gotPsyched.ContainsKey(profile.PlayerId))
            {
                continue;
            }

            PlayerItem playerItem = GetOrCreatePlayerItem(index++);

            playerItem.Initialize(GotPsychedAnchor);
            playerItem.SetPlayer(profile);
            long score = gotPsyched.GetOrDefault(profile.PlayerId);
            playerItem.SetScore(score, score);
            playerItem.gameObject.SetActive(true);
        }

        // MOST CORRECT
        Dictionary<string, long> mostCorrect = GetTopPlayers(GetGameTotalCorrect());

        foreach (PlayerProfileInstance profile in playerList)
        {
            if (!mostCorrect.ContainsKey(profile.PlayerId))
            {
                continue;
            }

            PlayerItem playerItem = GetOrCreatePlayerItem(index++);

            playerItem.Initialize(MostCorrectAnchor);
            playerItem.SetPlayer(profile);
            long score = mostCorrect.GetOrDefault(profile.PlayerId);
            playerItem.SetScore(score, score);
            playerItem.gameObject.SetActive(true);
        }

        //Hide remaining items
        for (; index < PlayerItems.Count; ++index)
        {
            PlayerItems[index].gameObject.SetActive(false);
        }
    }

    private PlayerItem GetOrCreatePlayerItem(int index)
    {
        // ShowResults asks for indices in ascending order from zero, so a missing item is appended
        // exactly at the requested position.
        PlayerItem item = PlayerItems.GetOrDefault(index);

        if (item == null)
        {
            item = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "PlayerStatItem")).GetComponent<PlayerItem>();
            PlayerItems.Add(item);
        }

        return item;
    }

    private Dictionary<string, long> GetTopPlayers(Dictionary<string, long> list)
    {
        // Keeps every entry equal to the running maximum and clears the set when a larger value
        // appears. For {a:2, b:5, c:5}, a is added, b clears it and c ties, giving {b:5, c:5}.
        // Because the maximum starts at 0, all-zero input keeps every entry, negative values are
        // never kept, and empty input gives an empty result.
        Dictionary<string, long> topPlayers = new Dictionary<string, long>();

        long maxValue = 0;

        foreach (var kvp in list)
        {
            if (kvp.Value == maxValue)
            {
                topPlayers[kvp.Key] = kvp.Value;
            }
            else if (kvp.Value > maxValue)
            {
                topPlayers.Clear();
                topPlayers[kvp.Key] = kvp.Value;
                maxValue = kvp.Value;
            }
        }

        return topPlayers;
    }

    private Dictionary<string, long> GetGameTotalPsychs()
    {
        // Sums, per player, the count returned by GetPsychsForRound over every round where that
        // player was not the selected player; a player who was selected in every round gets no
        // entry.
        Dictionary<string, long> totals = new Dictionary<string, long>();

        //Add scores of each player
        //<player ID, player name>
        foreach (var kvp in Player.GameInstance.PlayersFirebase)
        {
            string playerId = kvp.Key;

            //For each round sum the scores for the current player
            //<round ID, round instance>
            foreach (var kvp2 in Player.GameInstance.GameRoundsHistory)
            {
                GameRoundInstance round = kvp2.Value;

                // The selected player's entry is the real answer: its pickers guessed right, and
                // were not psyched.
                if (round.SelectedPlayerForRoundFirebase.Value == playerId)
                {
                    continue;
                }

                List<PlayerProfileInstance> roundScore = round.GetPsychsForRound(playerId);
                totals[playerId] = totals.GetOrDefault(playerId) + roundScore.Count;
            }
        }

        return totals;
    }

    private Dictionary<string, long> GetGameTotalGotPsyched()
    {
        Dictionary<string, long> totals = new Dictionary<string, long>();

        //Add scores of each player
        //<player ID, player name>
        foreach (var kvp in Player.GameInstance.PlayersFirebase)
        {
            string playerId = kvp.Key;

            //For each round sum the scores for the current player
            //<round ID, round instance>
            foreach (var kvp2 in Player.GameInstance.GameRoundsHistory)
            {
                GameRoundInstance round = kvp2.Value;

                if (round.SelectedPlayerForRoundFirebase.Value == playerId)
                {
                    continue;
                }

                // Uses the same per-player lists as GetGameTotalPsychs, but credits one point to
                // each listed profile, so the totals count how often each player appears in the
                // other players' lists.
                List<PlayerProfileInstance> roundScore = round.GetPsychsForRound(playerId);

                foreach (PlayerProfileInstance psychedPlayer in roundScore)
                {
                    totals[psychedPlayer.PlayerId] = totals.GetOrDefault(psychedPlayer.PlayerId) + 1;
                }
            }
        }

        return totals;
    }

    private Dictionary<string, long> GetGameTotalCorrect()
    {
        // Counts one point per appearance in a round's correct list; players who are never listed
        // have no entry and so cannot be top.
        Dictionary<string, long> totals = new Dictionary<string, long>();

        //Add scores of each player
        //<round ID, round instance>
        foreach (var kvp in Player.GameInstance.GameRoundsHistory)
        {
            GameRoundInstance round = kvp.Value;

            foreach (PlayerProfileInstance playerCorrect in round.GetCorrectForRound())
            {
                totals[playerCorrect.PlayerId] = totals.GetOrDefault(playerCorrect.PlayerId) + 1;
            }
        }

        return totals;
    }

    public override void OnBackClicked()
    {
        // The host calls EndGame and other players clear their joined game; either way the player
        // is then returned home.
        if (Player.GameInstance.IsHost)
            Player.GameInstance.EndGame(true);
        else
            Player.PlayerPrivateInstance.ClearJoinedGame();

        GameInstance.ReturnToHomeSet();
    }

}
