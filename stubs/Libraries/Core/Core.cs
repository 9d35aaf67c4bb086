// Stands in for the maker's Core library: log categories and logging, asserts that log (they do not
// throw), the phone's saved device id and data folders, and the small collections that ScoreSet uses.
using System;
using System.IO;
using UnityEngine;

namespace Core.Logging
{
	public enum LC
	{
		Data,
		firebase,
		Foundation,
		Gameplay,
		General,
		Localization,
		Network,
		Sync,
		UI,
		Utilities
	}

	public static class MfLog
	{
		public static void Error(LC category, string format, params object[] args)
		{
			Debug.LogError("[" + category + "] " + string.Format(format, args));
		}
	}
}

namespace Core.Diagnostics
{
	using Core.Logging;

	/// <summary>A failed assert logs an error and the game goes on.</summary>
	public static class Assert
	{
		public static void IsTrue(bool condition, string message)
		{
			if (!condition)
				Never(message);
		}

		public static void IsNotNull(object obj, string message)
		{
			if (obj == null)
				Never(message);
		}

		public static void IsNotNull(object obj, LC category, string format, params object[] args)
		{
			if (obj == null)
				Never(category, format, args);
		}

		public static void Never(string message)
		{
			Debug.LogError("Assert failed: " + message);
		}

		public static void Never(LC category, string format, params object[] args)
		{
			Never("[" + category + "] " + string.Format(format, args));
		}
	}
}

namespace Core.Native
{
	public static class DeviceBridge
	{
		private const string kUdidKey = "DeviceBridge.Udid";

		/// <summary>Made on the first call and kept in PlayerPrefs, so the device keeps its id.</summary>
		public static string GetSavedUdid()
		{
			string udid = PlayerPrefs.GetString(kUdidKey, null);
			if (string.IsNullOrEmpty(udid))
			{
				udid = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(kUdidKey, udid);
			}
			return udid;
		}
	}
}

namespace Core.Util
{
	public static class PersistentData
	{
		public static string RootPath { get { return Application.persistentDataPath; } }

		public static string Localization
		{
			get { return Directory.CreateDirectory(Path.Combine(RootPath, "Localization")).FullName; }
		}
	}
}

namespace Core.Collections
{
	/// <summary>A key of two parts, equal when both parts are.</summary>
	public class Tuple<T1, T2> : IEquatable<Tuple<T1, T2>>
	{
		public readonly T1 Item1;
		public readonly T2 Item2;

		public Tuple(T1 item1, T2 item2)
		{
			Item1 = item1;
			Item2 = item2;
		}

		public bool Equals(Tuple<T1, T2> other)
		{
			return other != null && Equals(Item1, other.Item1) && Equals(Item2, other.Item2);
		}

		public override bool Equals(object obj) { return Equals(obj as Tuple<T1, T2>); }
		public override int GetHashCode() { return HashCode.Combine(Item1, Item2); }
	}

	public class Tuple<T1, T2, T3>
	{
		public readonly T1 Item1;
		public readonly T2 Item2;
		public readonly T3 Item3;

		public Tuple(T1 item1, T2 item2, T3 item3)
		{
			Item1 = item1;
			Item2 = item2;
			Item3 = item3;
		}
	}

	/// <summary>A dictionary keyed by two parts.</summary>
	public class Dictionary<TKey1, TKey2, TValue> : System.Collections.Generic.Dictionary<Tuple<TKey1, TKey2>, TValue>
	{
		public TValue GetOrDefault(TKey1 key1, TKey2 key2, TValue defaultValue)
		{
			TValue value;
			return TryGetValue(new Tuple<TKey1, TKey2>(key1, key2), out value) ? value : defaultValue;
		}
	}
}
