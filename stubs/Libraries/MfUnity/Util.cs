// Stands in for the maker's framework (MfUnity.Util): the database text of enum members and the map
// between the two.
using System;
using System.Collections.Generic;
using System.Reflection;
using Core.Diagnostics;

namespace MfUnity.Util
{
	/// <summary>The text that stands for an enum member in the database.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DBStringAttribute : Attribute
	{
		public readonly string Value;

		public DBStringAttribute(string value)
		{
			Value = value;
		}
	}

	/// <summary>Maps the members of T to and from their [DBString] texts.</summary>
	public class DBEnumMap<T> where T : struct, Enum
	{
		private readonly Dictionary<T, string> ToText = new Dictionary<T, string>();
		private readonly List<KeyValuePair<string, T>> FromText = new List<KeyValuePair<string, T>>();
		private readonly T First;

		public DBEnumMap()
		{
			FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static);
			First = (T)fields[0].GetValue(null);
			foreach (FieldInfo field in fields)
			{
				DBStringAttribute attribute = field.GetCustomAttribute<DBStringAttribute>();
				if (attribute == null)
					continue;
				T member = (T)field.GetValue(null);
				ToText[member] = attribute.Value;
				FromText.Add(new KeyValuePair<string, T>(attribute.Value, member));
			}
		}

		public string this[T value]
		{
			get
			{
				string text;
				return ToText.TryGetValue(value, out text) ? text : null;
			}
		}

		public T this[string dbString]
		{
			get { return GetEnumValue(dbString, false); }
		}

		/// <summary>A text that no member carries gives the first member; assertOnFail asks for an assert then.</summary>
		public T GetEnumValue(string dbString, bool assertOnFail)
		{
			foreach (KeyValuePair<string, T> pair in FromText)
			{
				if (pair.Key == dbString)
					return pair.Value;
			}
			if (assertOnFail)
				Assert.Never("No " + typeof(T).Name + " has the DBString " + (dbString ?? "null"));
			return First;
		}
	}
}
