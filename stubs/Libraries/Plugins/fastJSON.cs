// Stands in for the fastJSON plug-in: hands on to System.Text.Json. Objects parse to
// Dictionary<string, object>, arrays to List<object>, numbers to long or double.
using System.Collections.Generic;
using System.Text.Json;

namespace fastJSON
{
	public class JSONParameters
	{
		/// <summary>fastJSON's type metadata; the stand-in writes plain JSON either way.</summary>
		public bool UseExtensions = true;
	}

	public class JSON
	{
		public static readonly JSON Instance = new JSON();

		public string ToJSON(object obj, JSONParameters param)
		{
			return JsonSerializer.Serialize(obj);
		}

		public object Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToObject(doc.RootElement);
		}

		public static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
