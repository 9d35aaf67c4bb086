// Stands in for the static-data store: builds the SQLite database from src/Data/static-data.sql at
// start and serves it as GET /psych-data/<version>/sqlite-encrypted.tgz, a gzip'd tar (not encrypted:
// the stand-in ignores the password). The web services read deck costs and loot lists from it.
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using SQLite;

namespace GameServer
{
	public sealed class StaticDataFile
	{
		public sealed class LootRow
		{
			public string LootType { get; set; }
			public string LootName { get; set; }
			public long Amount { get; set; }
		}

		private readonly string DatabasePath;
		private readonly byte[] Archive;

		public StaticDataFile(string sqlFile)
		{
			string folder = Path.Combine(Path.GetTempPath(), "game-server-" + Server.NewId());
			Directory.CreateDirectory(folder);
			DatabasePath = Path.Combine(folder, "static-data.sqlite");
			using (SQLiteConnection db = new SQLiteConnection(DatabasePath))
			{
				if (SQLitePCL.raw.sqlite3_exec(db.Handle, File.ReadAllText(sqlFile)) != SQLitePCL.raw.SQLITE_OK)
					throw new InvalidDataException("Bad static data: " + SQLitePCL.raw.sqlite3_errmsg(db.Handle).utf8_to_string());
			}
			using (MemoryStream archive = new MemoryStream())
			{
				using (GZipStream gzip = new GZipStream(archive, CompressionLevel.Optimal, true))
				using (TarWriter tar = new TarWriter(gzip))
					tar.WriteEntry(DatabasePath, "static-data.sqlite");
				Archive = archive.ToArray();
			}
		}

		internal Server.Reply Serve(string path, string version)
		{
			if (path != "/psych-data/" + version + "/sqlite-encrypted.tgz")
				return Server.Reply.Json(404, new System.Text.Json.Nodes.JsonObject { ["error"] = "No static data at " + path });
			return new Server.Reply { Status = 200, Body = Archive, ContentType = "application/gzip" };
		}

		/// <summary>The deck's coin cost, or null for no such deck.</summary>
		public long? DeckCost(string deckName)
		{
			using (SQLiteConnection db = new SQLiteConnection(DatabasePath, SQLiteOpenFlags.ReadOnly))
			{
				List<long> costs = db.QueryScalars<long>("SELECT Cost FROM Decks WHERE RowName = ?", deckName);
				return costs.Count > 0 ? costs[0] : (long?)null;
			}
		}

		public List<LootRow> LootList(string listName)
		{
			using (SQLiteConnection db = new SQLiteConnection(DatabasePath, SQLiteOpenFlags.ReadOnly))
				return db.Query<LootRow>("SELECT LootType, LootName, Amount FROM Loot WHERE ListName = ?", listName);
		}
	}
}
