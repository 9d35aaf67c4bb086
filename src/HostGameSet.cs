using System.Collections.Generic;
using MfUnity.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's lobby: the game's code, its length, the add-Norsavan switch for a deck that has
/// Norsavan answers, the players and those waiting to be let in, and "start game" once there are
/// enough players.
/// </summary>
public class HostGameSet : LobbySet
{
	public Text TitleText;
	public Text CodePromptText;
	public Text CodeText;
	public Text GameLengthText;
	public RectTransform RoundsAnchor;
	public GameObject NorsavanPanel;
	public Text NorsavanText;
	public RectTransform NorsavanAnchor;
	public RectTransform PendingAnchor;
	public GameObject StartButton;
	public Text StartText;
	public Text WaitingText;

	private readonly Dictionary<int, SelectorButton> RoundButtons = new Dictionary<int, SelectorButton>();
	private readonly List<PlayerItem> PendingItems = new List<PlayerItem>();
	private SlideButton NorsavanButton;

	protected override void Initialize()
	{
		base.Initialize();
		TitleText.text = Loc.Get("host_game_ui__your_game");
		CodePromptText.text = Loc.Get("host_game_ui__secret_code");
		GameLengthText.text = Loc.Get("host_game_ui__game_length");
		NorsavanText.text = Loc.Get("host_game_ui__add_norsavan");
		StartText.text = Loc.Get("host_game_ui__start_game");
		WaitingText.text = Loc.Get("host_game_ui__waiting_for_players");

		foreach (int rounds in new[] { GameData.GamePropertyData.ShortMaxRounds, GameData.GamePropertyData.MediumMaxRounds, GameData.GamePropertyData.LongMaxRounds })
		{
			SelectorButton button = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "SelectorButton")).GetComponent<SelectorButton>();
			button.Initialize(RoundsAnchor, Loc.Get("host_game_ui__number_rounds", rounds), selected => Player.GameInstance.SetMaxRounds(rounds));
			button.gameObject.SetActive(true);
			RoundButtons[rounds] = button;
		}

		NorsavanButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "SlideButton")).GetComponent<SlideButton>();
		NorsavanButton.Initialize(NorsavanAnchor, OnNorsavanClicked);
		NorsavanButton.gameObject.SetActive(true);
	}

	protected override void Refresh(GameInstance game)
	{
		base.Refresh(game);
		CodeText.text = game.GameKey;
		foreach (KeyValuePair<int, SelectorButton> button in RoundButtons)
		{
			button.Value.SetState(button.Key == game.MaxRounds);
		}
		NorsavanPanel.SetActive(game.DeckTemplateForNextRound.AskNorsavan);
		NorsavanButton.SetState(game.AskEllenOnForNextRound);
		ShowPlayers(PendingItems, PendingAnchor, game.GetPlayerByState(PlayerGameStates.Pending), OnPendingPlayerClicked);

		bool enoughPlayers = game.GetPlayerByState(PlayerGameStates.Active).Count >= game.GetMinimumPlayers();
		StartButton.SetActive(enoughPlayers);
		WaitingText.gameObject.SetActive(!enoughPlayers);
	}

	/// <summary>
	/// The choice is kept for the deck, so that the next game hosted with it starts the same way.
	/// </summary>
	private void OnNorsavanClicked(bool isOn)
	{
		PlayerPrefs.SetInt("AskNorsavanOn-" + Player.GameInstance.DeckNameForNextRound, isOn ? 1 : 0);
		Player.GameInstance.SetAskEllen(isOn);
	}

	private void OnPendingPlayerClicked(PlayerProfileInstance player)
	{
		Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("score_ui__accept_player", player.Name),
			() => Player.GameInstance.AcceptPendingPlayer(player.PlayerId),
			() => Player.GameInstance.RejectPendingPlayer(player.PlayerId),
			Loc.Get("score_ui__accept"), Loc.Get("score_ui__reject")));
	}

	public void OnStartClicked()
	{
		GameInstance game = Player.GameInstance;
		if (game != null && game.GameState == GameStates.NotStarted && game.GetPlayerByState(PlayerGameStates.Active).Count >= game.GetMinimumPlayers())
		{
			game.StartRound();
		}
	}

	/// <summary>
	/// Leaving the lobby ends the game; its end then brings the host home.
	/// </summary>
	public override void OnBackClicked()
	{
		Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("host_game_ui__leave_game_body"), () => Player.GameInstance.EndGame()));
	}
}
