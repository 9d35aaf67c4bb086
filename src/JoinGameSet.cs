using MfUnity.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Joining a game by its code, then waiting in its lobby: for the host to let the player in, for the
/// host to start, or, for a player who joined mid-game, for the round in progress to end.
/// </summary>
public class JoinGameSet : LobbySet
{
	private const int kCodeLength = 6;

	public GameObject EnterCodePanel;
	public Text CodePromptText;
	public InputField CodeInputField;
	public Text SubmitText;
	public GameObject JoinedPanel;
	public Text StatusText;
	public Text LeaveText;

	protected override void Initialize()
	{
		base.Initialize();
		CodePromptText.text = Loc.Get("join_game_ui__join_code_prompt");
		SubmitText.text = Loc.Get("join_game_ui__submit");
		LeaveText.text = Loc.Get("join_game_ui__leave_game");
	}

	public void ResetInputField()
	{
		CodeInputField.text = string.Empty;
	}

	public override void Update()
	{
		EnterCodePanel.SetActive(Player.GameInstance == null);
		JoinedPanel.SetActive(Player.GameInstance != null);
		base.Update();
	}

	public void OnSubmitClicked()
	{
		string code = CodeInputField.text.Trim();
		if (code.Length != kCodeLength)
		{
			Manager.OpenSet<WarningPopup>(set => set.Ok(Loc.Get("join_game_ui__bad_code_error")));
			return;
		}
		GameInstance.JoinPublicGame(code);
	}

	protected override void Refresh(GameInstance game)
	{
		base.Refresh(game);
		switch (game.GetPlayerState())
		{
		case PlayerGameStates.Pending:
			StatusText.text = Loc.Get("join_game_ui__waiting_for_host_accept");
			break;
		case PlayerGameStates.Waiting:
			StatusText.text = Loc.Get("join_game_ui__waiting_for_players");
			// Once the round is over, the player asks the host to be let in, as a lobby join does.
			if (game.GameState != GameStates.RoundInProgress)
			{
				game.SetPlayerState("Waiting_To_Pending", Player.PlayerID, PlayerGameStates.Pending);
			}
			break;
		default:
			StatusText.text = Loc.Get("join_game_ui__waiting_for_host_start");
			break;
		}
	}

	public void OnLeaveClicked()
	{
		Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("join_game_ui__leave_game_prompt"), () => Player.GameInstance.LeaveGame()));
	}

	/// <summary>
	/// Before joining, back just closes the screen; after, it asks to leave the game.
	/// </summary>
	public override void OnBackClicked()
	{
		if (Player.GameInstance == null)
		{
			CloseSet();
		}
		else
		{
			OnLeaveClicked();
		}
	}
}
