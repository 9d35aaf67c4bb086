using System;
using System.Collections.Generic;
using System.Globalization;
using Code.Game.StaticData;
using Game.DB.Schema;
using Game.Network;
using IAP.Events;
using MfUnity.Extensions;
using MfUnity.StaticData;
using SQLite4Unity3d;
using Loot = Game.Services.Data.Loot;

/// <summary>
/// The static data: synced by StaticData, then read from its SQLite file into the data sets.
/// </summary>
public static class GameData
{
	private static readonly StaticData _StaticData = new StaticData();
	private static readonly DecksData _DecksData = new DecksData();
	private static readonly GamePropertyData _GamePropertyData = new GamePropertyData();
	private static readonly LootData _LootData = new LootData();
	private static readonly IapData _IapData = new IapData();
	private static readonly LocalizationData _LocalizationData = new LocalizationData();

	public static StaticData StaticData { get { return _StaticData; } }
	public static DecksData DecksData { get { return _DecksData; } }
	public static GamePropertyData GamePropertyData { get { return _GamePropertyData; } }
	public static LootData LootData { get { return _LootData; } }
	public static IapData IapData { get { return _IapData; } }
	public static LocalizationData LocalizationData { get { return _LocalizationData; } }

	/// <summary>
	/// The version of the static data in the data sets, or null before the first load.
	/// </summary>
	public static string LoadedDataVersion { get; private set; }

	/// <summary>
	/// True once the synced file has been read; the first call after a sync reads it.
	/// </summary>
	public static bool IsSynced
	{
		get
		{
			if (StaticData.IsSynced && LoadedDataVersion != StaticData.SyncedVersion)
			{
				Load();
			}
			return StaticData.IsSynced && LoadedDataVersion == StaticData.SyncedVersion;
		}
	}

	private static void Load()
	{
		using (SQLiteConnection connection = new SQLiteConnection(StaticData.DatabasePath))
		{
			foreach (BaseIDBInitialized data in new BaseIDBInitialized[] { DecksData, GamePropertyData, LootData, IapData, LocalizationData })
			{
				data.InitializeData(connection);
			}
		}
		LocalizationData.CompleteDownload(int.Parse(StaticData.SyncedVersion, CultureInfo.InvariantCulture));
		LoadedDataVersion = StaticData.SyncedVersion;
	}
}

/// <summary>
/// Named values of the GameProperties table.
/// </summary>
public class GamePropertyData : BaseIDBInitialized
{
	private readonly Dictionary<string, string> Values = new Dictionary<string, string>();

	public override void InitializeData(SQLiteConnection dbConn)
	{
		Values.Clear();
		foreach (GamePropertySD property in GamePropertySD.Table(dbConn))
		{
			Values[property.Name] = property.Value;
		}
	}

	private string Get(string name)
	{
		string value;
		return Values.TryGetValue(name, out value) ? value : null;
	}

	private long GetLong(string name)
	{
		return long.Parse(Get(name), CultureInfo.InvariantCulture);
	}

	public string AppStoreUrl { get { return Get("AppStoreUrl"); } }
	public string CloudFrontPhotoBaseURL { get { return Get("CloudFrontPhotoBaseURL"); } }
	public long GameTimeoutInSeconds { get { return GetLong("GameTimeoutInSeconds"); } }
	public TimeSpan LoginBonusResetTime { get { return TimeSpan.Parse(Get("LoginBonusResetTime"), CultureInfo.InvariantCulture); } }
	public int MaxPlayersPerGame { get { return (int)GetLong("MaxPlayersPerGame"); } }
	public int MinPlayersPerGame { get { return (int)GetLong("MinPlayersPerGame"); } }
	public int ShortMaxRounds { get { return (int)GetLong("ShortMaxRounds"); } }
	public int MediumMaxRounds { get { return (int)GetLong("MediumMaxRounds"); } }
	public int LongMaxRounds { get { return (int)GetLong("LongMaxRounds"); } }
	public string MinClientVersion { get { return Get("MinClientVersion"); } }
	public long RateAppPopupWaitDuration { get { return GetLong("RateAppPopupWaitDuration"); } }
	public string S3PhotoBucket { get { return Get("S3PhotoBucket"); } }
	public string S3PhotoKey { get { return Get("S3PhotoKey"); } }
	public string S3PhotoSecret { get { return Get("S3PhotoSecret"); } }
	public string S3PhotoPrefix { get { return Get("S3PhotoPrefix"); } }

	public Loot GetNormalLoginBonusLoot()
	{
		return GameData.LootData.GetLootList("normal_login_bonus")[0];
	}

	public Loot GetVideoLoginBonusLoot()
	{
		return GameData.LootData.GetLootList("video_login_bonus")[0];
	}
}

/// <summary>
/// The loot lists of the Loot table, by list name.
/// </summary>
public class LootData : BaseIDBInitialized
{
	private readonly Dictionary<string, List<Loot>> Lists = new Dictionary<string, List<Loot>>();

	public override void InitializeData(SQLiteConnection dbConn)
	{
		Lists.Clear();
		foreach (LootSD row in LootSD.Table(dbConn))
		{
			Lists.GetOrCreate(row.ListName, () => new List<Loot>()).Add(new Loot(row));
		}
	}

	/// <summary>
	/// Empty for a list that the table does not have.
	/// </summary>
	public List<Loot> GetLootList(string lootListName)
	{
		return Lists.GetOrDefault(lootListName) ?? new List<Loot>();
	}
}

/// <summary>
/// The in-app items of the IapItems table: one for each deck sold for cash, and remove_ads.
/// </summary>
public class IapData : BaseIDBInitialized
{
	private readonly Dictionary<string, IapItem> Items = new Dictionary<string, IapItem>();

	public override void InitializeData(SQLiteConnection dbConn)
	{
		Items.Clear();
		foreach (IapItemSD row in IapItemSD.Table(dbConn))
		{
			Items[row.RowName] = new IapItem(row.RowName, row.ProductId);
		}
	}

	public IapItem GetIapItemByRowName(string rowName)
	{
		return Items.GetOrDefault(rowName);
	}

	public string GetProductIdFromDeck(DeckTemplate deck)
	{
		IapItem item = GetIapItemByRowName(deck.RowName);
		return item == null ? null : item.ProductId;
	}
}
