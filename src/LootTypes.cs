using MfUnity.Util;
/// <summary>
/// Loot types.
/// Take extra care when making changes to make sure they match with the database.
/// </summary>
public enum LootTypes
{
	/// <summary>
	/// Names must match database loot types. None maps to null.
	/// </summary>
	[DBString(null)]
	None,
	[DBString("coins")]
	Coins,
	[DBString("deck")]
	Decks
}
