/*
 * Maps five tables of the static-data SQLite file to row classes. The Table attribute names each
 * class's table, each property is filled from the column of the same name, and each class's static
 * Table method returns every row of its table through the given connection.
 */
using System.Collections.Generic;
using SQLite4Unity3d;

namespace Game.DB.Schema
{
	/// <summary>
	/// Rows of the static data's tables (src/Data/static-data.sql); each reads its whole table.
	/// </summary>
	[SQLite.Table("Decks")]
	public class DecksSD
	{
		public int Id { get; set; }
		public string RowName { get; set; }
		public string DeckType { get; set; }
		public int NumberOfQuestions { get; set; }
		public int NumberOfNorsavanAnswers { get; set; }
		public long Cost { get; set; }
		public string MainColor { get; set; }
		public string OtherColor { get; set; }
		public string QuestionColor { get; set; }
		public bool OnFreeSale { get; set; }

		public static IEnumerable<DecksSD> Table(SQLiteConnection conn)
		{
			// The query is read lazily as it is enumerated, so callers finish enumerating before
			// the connection is disposed, as GameData.Load does inside its using block.
			return conn.Table<DecksSD>();
		}
	}

	[SQLite.Table("GameProperties")]
	public class GamePropertySD
	{
		/// <summary>
		/// Nothing here makes Name unique; GamePropertyData keeps the last value read for a
		/// repeated name.
		/// </summary>
		public string Name { get; set; }
		public string Value { get; set; }

		public static IEnumerable<GamePropertySD> Table(SQLiteConnection conn)
		{
			return conn.Table<GamePropertySD>();
		}
	}

	[SQLite.Table("Loot")]
	public class LootSD
	{
		public string ListName { get; set; }
		public string LootType { get; set; }
		public string LootName { get; set; }
		public long Amount { get; set; }

		public static IEnumerable<LootSD> Table(SQLiteConnection conn)
		{
			return conn.Table<LootSD>();
		}
	}

	[SQLite.Table("IapItems")]
	public class IapItemSD
	{
		public string RowName { get; set; }
		public string ProductId { get; set; }

		public static IEnumerable<IapItemSD> Table(SQLiteConnection conn)
		{
			return conn.Table<IapItemSD>();
		}
	}

	[SQLite.Table("Localization")]
	public class LocalizationSD
	{
		public int Id { get; set; }
		public string RowName { get; set; }
		public string Text { get; set; }

		public static IEnumerable<LocalizationSD> Table(SQLiteConnection conn)
		{
			return conn.Table<LocalizationSD>();
		}
	}
}
