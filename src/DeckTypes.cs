using MfUnity.Util;

/// <summary>
/// Deck types.
/// Take extra care when making changes to make sure they match with the database.
/// </summary>
public enum DeckTypes
{
	/// <summary>
	/// Each DBString must match the database value. None maps to null.
	/// </summary>
	[DBString(null)]
	None,
	[DBString("standard")]
	Standard,
	[DBString("names_player")]
	NamesPlayer
}
