// Stands in for the maker's framework (MfUnity.Localization): strings by key from the downloaded
// language, formatted with their arguments; a key with no string comes back as the key itself.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Core.Util;

namespace MfUnity.Localization
{
	public static class Loc
	{
		private static Dictionary<string, string> Strings = new Dictionary<string, string>();

		public static string Get(string key)
		{
			string text;
			return key != null && Strings.TryGetValue(key, out text) ? text : key;
		}

		public static string Get(string key, params object[] args)
		{
			string text;
			return key != null && Strings.TryGetValue(key, out text) ? string.Format(CultureInfo.InvariantCulture, text, args) : key;
		}

		public static string Format(long value)
		{
			return value.ToString("N0", CultureInfo.InvariantCulture);
		}

		/// <summary>Loads the language that RemoteData stored for that build and data version.</summary>
		public static void LoadDownloadedLanguage(string buildVersion, int version)
		{
			string file = Path.Combine(PersistentData.Localization, buildVersion + "_" + version + ".json");
			if (File.Exists(file))
				Strings = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
		}
	}

	/// <summary>A string that has been through Loc.</summary>
	public struct Localized
	{
		private readonly string Text;

		private Localized(string text)
		{
			Text = text;
		}

		public static implicit operator Localized(string text) { return new Localized(text); }
		public static implicit operator string(Localized localized) { return localized.Text; }
	}
}
