using MfUnity.Util;

/// <summary>
/// These kind of enums are directly tied to the AnswerType column of the Answer database table.
/// Take extra care when making changes to make sure they match with the database.
/// </summary>
public enum AnswerTypes
{
	/// <summary>
	/// Values must match the AnswerType column. None maps to null.
	/// </summary>
	[DBString(null)]
	None,
	[DBString("correct_answer")]
	CorrectAnswer,
	[DBString("other_player")]
	OtherPlayer,
	[DBString("norsavan")]
	Norsavan
}
