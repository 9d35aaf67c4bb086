// Stands in for the realtime JSON database: one JSON tree, read and written by path. Writing null (or an
// empty object) deletes, and a node left with no children is gone, as in the real database.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class JsonDatabase
	{
		private readonly JsonObject Root = new JsonObject();
		private readonly object Lock = new object();

		private static string[] Split(string path)
		{
			return path.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>A copy of the node at path, or null.</summary>
		public JsonNode Get(string path)
		{
			lock (Lock)
			{
				JsonNode node = Root;
				foreach (string part in Split(path))
				{
					node = (node as JsonObject)?[part];
					if (node == null)
						return null;
				}
				return node.DeepClone();
			}
		}

		public void Set(string path, JsonNode value)
		{
			lock (Lock)
				SetLocked(Split(path), value?.DeepClone());
		}

		/// <summary>Each key may be a path of its own ("GameRound/DeckName"); siblings stay.</summary>
		public void Patch(string path, JsonObject values)
		{
			lock (Lock)
			{
				foreach (var pair in values)
					SetLocked(Split(path + "/" + pair.Key), pair.Value?.DeepClone());
			}
		}

		/// <summary>Runs the action under the database's lock, for read-modify-write changes.</summary>
		public T Atomically<T>(System.Func<T> action)
		{
			lock (Lock)
				return action();
		}

		private void SetLocked(string[] parts, JsonNode value)
		{
			value = Prune(value);
			if (parts.Length == 0)
			{
				Root.Clear();
				if (value is JsonObject whole)
				{
					foreach (var pair in new List<KeyValuePair<string, JsonNode>>(whole))
					{
						whole.Remove(pair.Key);
						Root[pair.Key] = pair.Value;
					}
				}
				return;
			}
			List<JsonObject> chain = new List<JsonObject> { Root };
			for (int i = 0; i < parts.Length - 1; i++)
			{
				JsonObject next = chain[i][parts[i]] as JsonObject;
				if (next == null)
				{
					if (value == null)
						return;
					chain[i][parts[i]] = next = new JsonObject();
				}
				chain.Add(next);
			}
			if (value == null)
				chain[^1].Remove(parts[^1]);
			else
				chain[^1][parts[^1]] = value;
			for (int i = chain.Count - 1; i > 0 && chain[i].Count == 0; i--)
				chain[i - 1].Remove(parts[i - 1]);
		}

		/// <summary>Drops null members and empty objects; null if nothing is left.</summary>
		private static JsonNode Prune(JsonNode node)
		{
			if (!(node is JsonObject obj))
				return node;
			foreach (var pair in new List<KeyValuePair<string, JsonNode>>(obj))
			{
				if (Prune(pair.Value) == null)
					obj.Remove(pair.Key);
			}
			return obj.Count == 0 ? null : obj;
		}
	}
}
