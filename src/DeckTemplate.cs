using Game.DB.Schema;
using MfUnity.Localization;
using MfUnity.Util;

/// <summary>
/// A deck of the static data. Its texts are the localization keys of its question family in
/// src/LocKeys: "&lt;row&gt;__&lt;row&gt;_&lt;n&gt;_question", "_answer", "_norsavan_&lt;k&gt;", and the
/// deck's name "deck_names__&lt;row&gt;".
/// </summary>
public class DeckTemplate
{
	private static readonly DBEnumMap<DeckTypes> DeckTypesMap = new DBEnumMap<DeckTypes>();

	private readonly DecksSD Row;

	public DeckTemplate(DecksSD sd)
	{
		Row = sd;
		DeckType = DeckTypesMap.GetEnumValue(sd.DeckType, true);
	}

	public string RowName { get { return Row.RowName; } }
	public DeckTypes DeckType { get; private set; }
	public int NumberOfQuestions { get { return Row.NumberOfQuestions; } }
	public int NumberOfEllenAnswers { get { return Row.NumberOfNorsavanAnswers; } }
	public long Cost { get { return Row.Cost; } }
	public string MainColor { get { return Row.MainColor; } }
	public string OtherColor { get { return Row.OtherColor; } }
	public string QuestionColor { get { return Row.QuestionColor; } }

	/// <summary>
	/// Set by PlayerPrivateInstance from the decks that the player owns.
	/// </summary>
	public bool IsUnlocked { get; set; }

	/// <summary>
	/// A deck that has Norsavan answers can add Norsavan to a game.
	/// </summary>
	public bool AskNorsavan { get { return NumberOfEllenAnswers > 0; } }

	public bool IsOnFreeSale()
	{
		return Row.OnFreeSale;
	}

	private string Key(string name)
	{
		return RowName + "__" + RowName + "_" + name;
	}

	/// <summary>
	/// A text that names a player is formatted with the selected player's name.
	/// </summary>
	private static string Get(string key, PlayerProfileInstance selectedPlayer)
	{
		return selectedPlayer == null ? Loc.Get(key) : Loc.Get(key, selectedPlayer.Name);
	}

	public string GetLocalizedName()
	{
		return Loc.Get("deck_names__" + RowName);
	}

	public string GetLocalizedDescription()
	{
		return Loc.Get(Key("description"));
	}

	public string GetLocalizedPrompt(PlayerProfileInstance selectedPlayer)
	{
		return Get(Key("prompt"), selectedPlayer);
	}

	public string GetLocalizedQuestion(long questionNumber, PlayerProfileInstance selectedPlayer)
	{
		return Get(Key(questionNumber + "_question"), selectedPlayer);
	}

	public string GetLocalizedAnswer(long questionNumber)
	{
		return Loc.Get(Key(questionNumber + "_answer"));
	}

	public string GetLocalizedNorsavanAnswer(long questionNumber, long norsavanAnswerNumber)
	{
		return Loc.Get(Key(questionNumber + "_norsavan_" + norsavanAnswerNumber));
	}
}
