// Stands in for the game's web services (POST /<method> with the JSON that the client's MfWebServices
// sends). Each checks the payload's Token against Settings/Token. A plain stand-in for the game's
// server: it keeps its players and games in the JSON database.
using System;
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		private readonly ConcurrentDictionary<string, string> PlayerIdsByAuth = new ConcurrentDictionary<string, string>();
		private readonly StaticDataFile StaticData;
		private readonly Random Codes = new Random();

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static Reply Error(int status, string message)
		{
			return Reply.Json(status, new JsonObject { ["error"] = message });
		}

		private Reply HandleService(string method, JsonObject payload)
		{
			if (payload == null || (string)payload["Token"] != (string)Database.Get("Settings/Token"))
				return Error(401, "Bad token");
			if (method == "retrieveProfile")
				return RetrieveProfile((string)payload["AuthId"]);
			if (method == "createGame")
				return CreateGame(payload);
			if (method == "validateIAP")
				return Reply.Json(200, new JsonObject { ["result"] = "InvalidReceipt" });
			string playerId;
			if (!PlayerIdsByAuth.TryGetValue((string)payload["AuthId"] ?? string.Empty, out playerId))
				return Error(400, "Unknown AuthId");
			switch (method)
			{
				case "endGame":
					return EndGame(playerId);
				case "redeemBonus":
					return RedeemBonus(playerId, (string)payload["BonusType"] == "video" ? "video_login_bonus" : "normal_login_bonus");
				case "buyDeckWithCoins":
					return BuyDeckWithCoins(playerId, (string)payload["DeckName"]);
				default:
					return Error(404, "No method " + method);
			}
		}

		/// <summary>Maps the auth id to a player id, creating the player the first time.</summary>
		private Reply RetrieveProfile(string authId)
		{
			if (string.IsNullOrEmpty(authId))
				return Error(400, "No AuthId");
			string playerId = PlayerIdsByAuth.GetOrAdd(authId, id =>
			{
				string newId = "p" + NewId().Substring(0, 12);
				Database.Set("Users/" + newId, new JsonObject { ["CreatedTime"] = Now(), ["Profile"] = new JsonObject { ["PlayerId"] = newId } });
				return newId;
			});
			return Reply.Json(200, new JsonObject { ["PlayerId"] = playerId });
		}

		private Reply CreateGame(JsonObject payload)
		{
			string hostId = (string)payload["HostId"];
			string deckName = (string)payload["DeckName"];
			if (string.IsNullOrEmpty(hostId) || string.IsNullOrEmpty(deckName))
				return Error(400, "Bad input data");
			JsonObject game = Database.Atomically(() =>
			{
				string code;
				do
				{
					char[] letters = new char[6];
					for (int i = 0; i < letters.Length; i++)
						letters[i] = (char)('a' + Codes.Next(26));
					code = new string(letters);
				}
				while (Database.Get("Games/" + code) != null);
				JsonObject created = new JsonObject
				{
					["HostId"] = hostId,
					["DeckName"] = deckName,
					["GameKey"] = code,
					["AskEllenOn"] = (bool?)payload["AskNorsavanOn"] ?? false,
					["StartTime"] = Now(),
					["MaxRounds"] = (long?)payload["MaxRounds"] ?? 0,
					["GameState"] = "not_started",
					["Players"] = new JsonObject { [hostId] = "active" },
				};
				Database.Set("Games/" + code, created);
				return created;
			});
			return Reply.Json(200, game);
		}

		/// <summary>Deletes the games that the caller hosts.</summary>
		private Reply EndGame(string playerId)
		{
			JsonObject games = Database.Get("Games") as JsonObject ?? new JsonObject();
			foreach (var game in games)
			{
				if ((string)game.Value?["HostId"] == playerId)
					Database.Set("Games/" + game.Key, null);
			}
			return Reply.Json(200, new JsonObject());
		}

		private Reply RedeemBonus(string playerId, string lootList)
		{
			Database.Atomically(() =>
			{
				JsonObject change = new JsonObject { ["BonusCollectedTime"] = Now() };
				long coins = (long?)Database.Get("Users/" + playerId + "/Coins") ?? 0;
				foreach (StaticDataFile.LootRow loot in StaticData.LootList(lootList))
				{
					if (loot.LootType == "coins")
						coins += loot.Amount;
					else if (loot.LootType == "deck")
						change["OwnedDecks/" + loot.LootName] = true;
				}
				change["Coins"] = coins;
				Database.Patch("Users/" + playerId, change);
				return change;
			});
			return Reply.Json(200, new JsonObject());
		}

		/// <summary>Takes the deck's cost from the coins and owns the deck; too few coins is an error.</summary>
		private Reply BuyDeckWithCoins(string playerId, string deckName)
		{
			long? cost = StaticData.DeckCost(deckName ?? string.Empty);
			if (cost == null)
				return Error(400, "No deck " + deckName);
			bool bought = Database.Atomically(() =>
			{
				long coins = (long?)Database.Get("Users/" + playerId + "/Coins") ?? 0;
				if (coins < cost.Value)
					return false;
				Database.Patch("Users/" + playerId, new JsonObject { ["Coins"] = coins - cost.Value, ["OwnedDecks/" + deckName] = true });
				return true;
			});
			return bought ? Reply.Json(200, new JsonObject()) : Error(400, "Not enough coins");
		}
	}
}
