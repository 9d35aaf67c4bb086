using System.Collections.Generic;
using MfUnity.Extensions;
using MfUnity.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the host's and the joining player's lobbies share: the game's deck and active players,
/// checked on each change of the game. An active player goes on with the game: a round in progress
/// runs the countdown and then the question, an ended round shows the scores.
/// </summary>
public abstract class LobbySet : Set
{
	public RectTransform DeckAnchor;
	public RectTransform PlayersAnchor;
	public RectTransform CountdownAnchor;
	public Text PlayersText;

	private DeckButton DeckButton;
	private CountdownPanel Countdown;
	private readonly List<PlayerItem> PlayerItems = new List<PlayerItem>();
	private int GameVersion = -1;

	protected override void Initialize()
	{
		base.Initialize();
		DeckButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "DeckButton")).GetComponent<DeckButton>();
		DeckButton.transform.SetParent(DeckAnchor, false);
		Countdown = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "CountdownPanel")).GetComponent<CountdownPanel>();
		Countdown.Initialize(CountdownAnchor);
		Countdown.gameObject.SetActive(false);
	}

	public override void Update()
	{
		base.Update();
		if (Player.GameInstance == null || Manager.CurrentSet != this)
		{
			return;
		}
		if (Countdown.gameObject.activeSelf)
		{
			if (Countdown.CountdownCompleted)
			{
				GoOn<QuestionAnswerSet>(set => set.ClearOldAnswers());
			}
			return;
		}
		if (GameVersion == Player.GameInstance.Version)
		{
			return;
		}
		GameVersion = Player.GameInstance.Version;
		if (!Player.GameInstance.ValidateGameState())
		{
			return;
		}
		Refresh(Player.GameInstance);
		if (Player.GameInstance.GetPlayerState() == PlayerGameStates.Active)
		{
			if (Player.GameInstance.GameState == GameStates.RoundInProgress)
			{
				Countdown.gameObject.SetActive(true);
				Countdown.StartCountdown();
			}
			else if (Player.GameInstance.GameState == GameStates.RoundEnded)
			{
				GoOn<ScoreSet>(set => set.ShowAnswerTimes());
			}
		}
	}

	private void GoOn<T>(System.Action<T> onInit) where T : Set
	{
		using (Manager.AllTogether())
		{
			CloseSet();
			Manager.OpenSet<T>(onInit);
		}
	}

	protected virtual void Refresh(GameInstance game)
	{
		DeckButton.SetDeck(game.DeckTemplateForNextRound);
		DeckButton.gameObject.SetActive(true);
		PlayersText.text = Loc.Get("join_game_ui__players_colon");
		ShowPlayers(PlayerItems, PlayersAnchor, game.GetPlayerByState(PlayerGameStates.Active), null);
	}

	/// <summary>
	/// Rows are reused by position, and rows left over are hidden.
	/// </summary>
	protected static void ShowPlayers(List<PlayerItem> items, RectTransform anchor, IList<PlayerProfileInstance> players, System.Action<PlayerProfileInstance> onClick)
	{
		for (int i = 0; i < players.Count; i++)
		{
			PlayerItem item = items.GetOrDefault(i);
			if (item == null)
			{
				item = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "PlayerItem")).GetComponent<PlayerItem>();
				item.Initialize(anchor, onClick);
				items.Add(item);
			}
			item.SetPlayer(players[i]);
			item.gameObject.SetActive(true);
		}
		for (int i = players.Count; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(false);
		}
	}
}
