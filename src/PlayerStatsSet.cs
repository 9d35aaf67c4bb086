/*
 * Shows the player's total correct answers and one row per other player they have psyched, read
 * from Player.PlayerPrivateInstance.History. Update compares the history Version each frame and
 * rebuilds when it changes; the delete handlers only change the history, and any resulting version
 * change drives the redraw. Rows are kept in a cache and reused by position instead of being
 * destroyed.
 */
using System.Collections.Generic;
using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.UI;
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsSet : Set
{
	public UIAnim CloseUIAnim;
	public RectTransform PsychedPlayersAnchor;
	public Text TotalCorrectAnswersText;
	private List<PlayerItem> PlayerStatItemsCache = new List<PlayerItem>();
	/// <summary>
	/// Starts at -1 so the first Update refreshes unless the history version is itself -1.
	/// </summary>
	private int CurrentHistoryVersion = -1;
	
	public override void Update()
	{
		base.Update();
		
		// Check to see if we need to update the win/loss/score
		if (CurrentHistoryVersion != Player.PlayerPrivateInstance.History.Version)
		{
			RefreshStats();
			CurrentHistoryVersion = Player.PlayerPrivateInstance.History.Version;
		}
	}
	
	public void RefreshStats()
	{
		PlayerHistoryInstance playerHistory = Player.PlayerPrivateInstance.History;
		CurrentHistoryVersion = playerHistory.Version;
		TotalCorrectAnswersText.text = Loc.Format(playerHistory.TotalCorrectAnswers);
		
		int indexItem = 0;
		foreach (KeyValuePair<string, long> psychedPair in playerHistory.PlayersPsyched)
		{
			string playerId = psychedPair.Key;
			long psychedCount = psychedPair.Value;
			
			// Entries with a count of zero or less get no row, so indexItem counts only shown
			// rows.
			if (psychedCount <= 0)
			{
				continue;
			}
			
			PlayerProfileInstance playerProfile = playerHistory.GetOtherPlayerProfile(playerId);
			
			// Reuses the cached row at this position; when none comes back, a new one is created
			// and appended. With 3 cached rows and 5 entries to show, rows 0 to 2 are reused and
			// two are added.
			PlayerItem playerItem = PlayerStatItemsCache.GetOrDefault(indexItem++);
			if (!playerItem)
			{
				playerItem = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "PlayerHistoryItem")).GetComponent<PlayerItem>();
				playerItem.Initialize(PsychedPlayersAnchor, OnDeleteRecord);
				playerItem.DeleteButton.Initialize(true);
				PlayerStatItemsCache.Add(playerItem);
			}
			
			playerItem.SetPlayer(playerProfile);
			playerItem.SetScore(psychedCount, psychedCount);
			playerItem.gameObject.SetActive(true);
		}
		
		// Disable not used items
		for (int i = indexItem; i < PlayerStatItemsCache.Count; ++i)
		{
			// Leftover rows are hidden, not destroyed: with 5 cached and 2 shown, rows 2 to 4 are
			// disabled.
			PlayerStatItemsCache[i].gameObject.SetActive(false);
		}
	}
	
	public void OnDeleteRecord(PlayerProfileInstance player)
	{
		Player.PlayerPrivateInstance.History.ClearPlayerEntry(player.PlayerId);
	}
	
	public void OnDeleteAllClicked()
	{
		Player.PlayerPrivateInstance.History.DeleteAllHistory();
	}
	
	public override void OnBackClicked()
	{
		// The loading popup covers the close animation and is closed together with the set in its
		// callback.
		LoadingPopup loadingPopup = LoadingPopup.Create(1f);
		CloseUIAnim.Animate(() =>
		{
			loadingPopup.Close();
			CloseSet();
		});
	}
}
