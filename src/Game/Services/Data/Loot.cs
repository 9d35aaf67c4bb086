using Game.DB.Schema;
using MfUnity.Util;

namespace Game.Services.Data
{
	/// <summary>
	/// One row of a loot list: an amount of coins, or a deck.
	/// </summary>
	public class Loot
	{
		private static readonly DBEnumMap<LootTypes> LootTypesMap = new DBEnumMap<LootTypes>();

		public long Amount { get; private set; }
		public LootTypes LootType { get; private set; }
		public string LootName { get; private set; }

		public Loot(LootSD row)
		{
			Amount = row.Amount;
			LootType = LootTypesMap.GetEnumValue(row.LootType, true);
			LootName = row.LootName;
		}
	}
}
