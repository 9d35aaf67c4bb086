using MfUnity.Util;

/// <summary>
/// Game states.
/// Take extra care when making changes to make sure they match with the database.
/// </summary>
public enum GameStates
{
	/// <summary>
	/// These strings must match the stored game states exactly. None has no database value.
	/// </summary>
	[DBString(null)]
	None,
	[DBString("not_started")]
	NotStarted,
	[DBString("round_in_progress")]
	RoundInProgress,
	[DBString("round_ended")]
	RoundEnded,
	[DBString("game_ended")]
	GameEnded,
}
