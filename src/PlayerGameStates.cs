using UnityEngine;
using MfUnity.Util;

/// <summary>
/// States of a player within a game.
/// Take extra care when making changes to make sure they match with the database.
/// </summary>
public enum PlayerGameStates
{
	/// <summary>
	/// Each string must match the stored player state. None maps to null.
	/// </summary>
	[DBString(null)]
	None,
	[DBString("active")]
	Active,
	[DBString("pending")]
	Pending,
	[DBString("kicked_out")]
	KickedOut,
	[DBString("quit")]
	Quit,
	[DBString("waiting")]
	Waiting
}
