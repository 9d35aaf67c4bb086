// Stands in for the maker's client library of the realtime JSON database (namespace Firebase): the
// objects that stand for nodes at paths. Live objects take the server's JSON (UpdateLocalData); when
// anything changes, Version goes up on the node and its ancestors and OnNewDataForGameplay runs on
// them, children first. Dummy objects record only what is set on them, for RESTWrapper to write.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MfUnity.Util;

namespace Firebase
{
	public abstract class CoreFirebaseObject
	{
		public enum UpdateTypes { Added, Changed, Websocket }

		[ThreadStatic]
		private static List<CoreFirebaseObject> ChangedInUpdate;

		internal readonly List<CoreFirebaseObject> ChildObjects = new List<CoreFirebaseObject>();
		internal CoreFirebaseObject Parent;
		internal bool HasDummyValue;

		protected CoreFirebaseObject(bool isDummyObject, string pathWithName, string objectName)
		{
			IsDummyObject = isDummyObject;
			PathWithName = pathWithName;
			ObjectName = objectName;
		}

		public bool IsDummyObject { get; private set; }
		public string PathWithName { get; private set; }
		public string ObjectName { get; private set; }
		public int Version { get; private set; }
		public bool IsFrozen { get; private set; }
		public bool IsOkToOverrideInPatch { get; set; }

		public static T CreateRootObject<T>(string pathWithName, string objectName) where T : CoreFirebaseObject
		{
			return Create<T>(typeof(T), false, pathWithName, objectName, null);
		}

		public static T CreateDummyObject<T>() where T : CoreFirebaseObject
		{
			return Create<T>(typeof(T), true, string.Empty, typeof(T).Name, null);
		}

		protected T CreateChildObject<T>(string objectName) where T : CoreFirebaseObject
		{
			T child = Create<T>(typeof(T), IsDummyObject, RESTWrapper.CombinePath(PathWithName, objectName), objectName, this);
			ChildObjects.Add(child);
			return child;
		}

		internal static T Create<T>(Type type, bool isDummyObject, string pathWithName, string objectName, CoreFirebaseObject parent) where T : CoreFirebaseObject
		{
			T obj = (T)Activator.CreateInstance(type, isDummyObject, pathWithName, objectName);
			obj.Parent = parent;
			obj.SetupChildren();
			return obj;
		}

		public virtual void SetupChildren() { }

		public virtual void OnNewDataForGameplay() { }

		public virtual void OnListenerError(NetworkError error) { }

		/// <summary>Takes parsed JSON (null clears the node).</summary>
		public void UpdateLocalData(object data, UpdateTypes updateType, bool isFromServer)
		{
			for (CoreFirebaseObject n = this; n != null; n = n.Parent)
			{
				if (n.IsFrozen)
					return;
			}
			List<CoreFirebaseObject> outer = ChangedInUpdate;
			List<CoreFirebaseObject> changed = ChangedInUpdate = new List<CoreFirebaseObject>();
			try
			{
				_InternalUpdateLocalData(data, updateType);
			}
			finally
			{
				ChangedInUpdate = outer;
			}
			List<CoreFirebaseObject> updated = new List<CoreFirebaseObject>();
			foreach (CoreFirebaseObject node in changed)
			{
				for (CoreFirebaseObject n = node; n != null; n = n.Parent)
				{
					if (!updated.Contains(n))
						updated.Add(n);
				}
			}
			updated.Sort((a, b) => b.Depth.CompareTo(a.Depth));
			foreach (CoreFirebaseObject node in updated)
				node.Version++;
			foreach (CoreFirebaseObject node in updated)
				node.OnNewDataForGameplay();
		}

		private int Depth
		{
			get
			{
				int depth = 0;
				for (CoreFirebaseObject n = Parent; n != null; n = n.Parent)
					depth++;
				return depth;
			}
		}

		/// <summary>Hands each key of the data to the child of that name.</summary>
		protected virtual void _InternalUpdateLocalData(object data, UpdateTypes updateType)
		{
			Dictionary<string, object> dict = data as Dictionary<string, object>;
			foreach (CoreFirebaseObject child in ChildObjects)
			{
				object childData = null;
				if (dict != null)
					dict.TryGetValue(child.ObjectName, out childData);
				child.ApplyData(childData, updateType);
			}
		}

		private CoreFirebaseObject Root
		{
			get { return Parent == null ? this : Parent.Root; }
		}

		/// <summary>How many of this client's writes the object tree has taken.</summary>
		internal int LocalWrites
		{
			get { return Root._LocalWrites; }
		}

		private int _LocalWrites;

		/// <summary>Takes data that this client has written.</summary>
		internal void TakeLocalWrite(object data)
		{
			Root._LocalWrites++;
			UpdateLocalData(data, UpdateTypes.Changed, false);
		}

		/// <summary>The data with a PATCH body's keys (each a path of its own) set in it.</summary>
		internal static object WithPatch(object data, Dictionary<string, object> body)
		{
			Dictionary<string, object> root = Copy(data as Dictionary<string, object>);
			foreach (KeyValuePair<string, object> pair in body)
			{
				string[] parts = pair.Key.Split('/');
				Dictionary<string, object> node = root;
				for (int i = 0; i < parts.Length - 1; i++)
				{
					object next;
					if (!node.TryGetValue(parts[i], out next) || !(next is Dictionary<string, object>))
						node[parts[i]] = next = new Dictionary<string, object>();
					node = (Dictionary<string, object>)next;
				}
				if (pair.Value == null)
					node.Remove(parts[parts.Length - 1]);
				else
					node[parts[parts.Length - 1]] = pair.Value;
			}
			return root;
		}

		private static Dictionary<string, object> Copy(Dictionary<string, object> dict)
		{
			Dictionary<string, object> copy = new Dictionary<string, object>();
			if (dict != null)
			{
				foreach (KeyValuePair<string, object> pair in dict)
					copy[pair.Key] = pair.Value is Dictionary<string, object> ? Copy((Dictionary<string, object>)pair.Value) : pair.Value;
			}
			return copy;
		}

		internal void ApplyData(object data, UpdateTypes updateType)
		{
			if (!IsFrozen)
				_InternalUpdateLocalData(data, updateType);
		}

		protected static void MarkChanged(CoreFirebaseObject node)
		{
			if (ChangedInUpdate != null)
				ChangedInUpdate.Add(node);
		}

		public void FreezeObject()
		{
			IsFrozen = true;
		}

		/// <summary>Keeps the node updated from the server while it lives.</summary>
		public void AddListener()
		{
			RESTWrapper.Listen(this);
		}

		public void Dispose()
		{
			RESTWrapper.StopListening(this);
		}

		/// <summary>Reads the node; no data there is an error of type JsonNull.</summary>
		public void RefreshDataFromServer(string nameForLogging, Action onSuccess, Action<NetworkError> onError)
		{
			RESTWrapper.Get(nameForLogging, PathWithName, data =>
			{
				if (data == null)
				{
					NetworkError.CreateAndCall(nameForLogging, "No data at " + PathWithName, ErrorTypes.JsonNull, onError);
					return;
				}
				UpdateLocalData(data, UpdateTypes.Added, true);
				if (onSuccess != null)
					onSuccess();
			}, onError);
		}

		/// <summary>On a dummy object, only null is a value: it deletes the node.</summary>
		public virtual void SetDummyValue(object value)
		{
			HasDummyValue = true;
		}

		internal virtual bool IsSet
		{
			get { return HasDummyValue || ChildObjects.Exists(child => child.IsSet); }
		}

		/// <summary>What a write sends for this node: a dummy's set values, a live object's data.</summary>
		internal virtual object Data()
		{
			if (IsDummyObject && HasDummyValue)
				return null;
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (CoreFirebaseObject child in ChildObjects)
			{
				object childData = IsDummyObject && !child.IsSet ? null : child.Data();
				if (childData != null)
					dict[child.ObjectName] = childData;
			}
			return dict.Count > 0 || IsDummyObject ? dict : null;
		}

		/// <summary>Adds this dummy's set values to a PATCH body under key: whole where it may override
		/// what the server has, else as multi-path keys so that its siblings on the server stay.</summary>
		internal virtual void WritePatch(string key, Dictionary<string, object> body)
		{
			if (HasDummyValue || IsOkToOverrideInPatch)
			{
				body[key] = Data();
				return;
			}
			foreach (CoreFirebaseObject child in ChildObjects)
			{
				if (child.IsSet)
					child.WritePatch(RESTWrapper.CombinePath(key, child.ObjectName), body);
			}
		}
	}

	public abstract class FirebaseClassObject : CoreFirebaseObject
	{
		protected FirebaseClassObject(bool isDummyObject, string pathWithName, string objectName)
			: base(isDummyObject, pathWithName, objectName)
		{
		}

		public abstract override void SetupChildren();
	}

	public class FirebaseSingleValue<T> : CoreFirebaseObject
	{
		private bool Present;

		public FirebaseSingleValue(bool isDummyObject, string pathWithName, string objectName)
			: base(isDummyObject, pathWithName, objectName)
		{
		}

		/// <summary>default(T) where there is no data.</summary>
		public T Value { get; private set; }

		protected override void _InternalUpdateLocalData(object data, UpdateTypes updateType)
		{
			T value = Convert(data);
			if (Present == (data != null) && Equals(value, Value))
				return;
			Present = data != null;
			Value = value;
			MarkChanged(this);
		}

		internal static T Convert(object data)
		{
			if (data == null)
				return default(T);
			if (typeof(T) == typeof(string))
				return (T)(object)System.Convert.ToString(data, CultureInfo.InvariantCulture);
			if (typeof(T) == typeof(long) && data is double)
				return (T)(object)(long)Math.Round((double)data);
			return (T)System.Convert.ChangeType(data, typeof(T), CultureInfo.InvariantCulture);
		}

		public void SetDummyValue(T value)
		{
			Value = value;
			HasDummyValue = true;
		}

		internal override object Data()
		{
			return IsDummyObject || Present ? (object)Value : null;
		}
	}

	/// <summary>Holds the [DBString] text of an enum member.</summary>
	public class FirebaseSingleEnumValue<TEnum> : FirebaseSingleValue<string> where TEnum : struct, Enum
	{
		private static readonly DBEnumMap<TEnum> Map = new DBEnumMap<TEnum>();

		public FirebaseSingleEnumValue(bool isDummyObject, string pathWithName, string objectName)
			: base(isDummyObject, pathWithName, objectName)
		{
		}

		public TEnum ValueAsEnum { get { return Map.GetEnumValue(Value, false); } }

		public void SetDummyValue(TEnum value)
		{
			SetDummyValue(Map[value]);
		}
	}

	/// <summary>Key to entry: what the two dictionaries share.</summary>
	public abstract class FirebaseDictionary<T> : CoreFirebaseObject, IEnumerable<KeyValuePair<string, T>>
	{
		protected readonly Dictionary<string, T> Entries = new Dictionary<string, T>();

		protected FirebaseDictionary(bool isDummyObject, string pathWithName, string objectName)
			: base(isDummyObject, pathWithName, objectName)
		{
		}

		public int Count { get { return Entries.Count; } }

		public bool ContainsKey(string key)
		{
			return Entries.ContainsKey(key);
		}

		public T GetOrDefault(string key)
		{
			T value;
			return Entries.TryGetValue(key, out value) ? value : default(T);
		}

		public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
		{
			return new Dictionary<string, T>(Entries).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>On a dictionary of objects, the value may be a live object: its current data is written.</summary>
		public void AddDummyValue(string key, T value)
		{
			Entries[key] = value;
			HasDummyValue = true;
		}

		/// <summary>Copies every entry of the other dictionary.</summary>
		public void AddDummyValue(FirebaseDictionary<T> other)
		{
			foreach (KeyValuePair<string, T> pair in other.Entries)
				Entries[pair.Key] = pair.Value;
			HasDummyValue = true;
		}

		/// <summary>What a write sends for one entry.</summary>
		protected abstract object EntryData(T entry);

		protected virtual void WriteEntry(string key, T entry, Dictionary<string, object> body)
		{
			body[key] = EntryData(entry);
		}

		internal override object Data()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (KeyValuePair<string, T> pair in Entries)
			{
				object entryData = EntryData(pair.Value);
				if (entryData != null)
					dict[pair.Key] = entryData;
			}
			return dict.Count > 0 || IsDummyObject ? dict : null;
		}

		/// <summary>Whole where it may override the server's, else entry by entry so that the others stay.</summary>
		internal override void WritePatch(string key, Dictionary<string, object> body)
		{
			if (IsOkToOverrideInPatch)
			{
				body[key] = Data();
				return;
			}
			foreach (KeyValuePair<string, T> pair in Entries)
				WriteEntry(RESTWrapper.CombinePath(key, pair.Key), pair.Value, body);
		}
	}

	/// <summary>Key to value.</summary>
	public class FirebaseSingleValueDictionary<T> : FirebaseDictionary<T>
	{
		private Dictionary<string, T> FromServer = new Dictionary<string, T>();

		public FirebaseSingleValueDictionary(bool isDummyObject, string pathWithName, string objectName)
			: base(isDummyObject, pathWithName, objectName)
		{
		}

		public Dictionary<string, T> Children { get { return Entries; } }
		public T this[string key] { get { return Entries[key]; } }

		/// <summary>Compared with the last data from the server, so that a value set locally ahead of the
		/// server still counts as a change when the server's data arrives.</summary>
		protected override void _InternalUpdateLocalData(object data, UpdateTypes updateType)
		{
			Dictionary<string, T> incoming = new Dictionary<string, T>();
			Dictionary<string, object> dict = data as Dictionary<string, object>;
			if (dict != null)
			{
				foreach (KeyValuePair<string, object> pair in dict)
				{
					if (pair.Value != null)
						incoming[pair.Key] = FirebaseSingleValue<T>.Convert(pair.Value);
				}
			}
			if (SameEntries(incoming, FromServer))
				return;
			FromServer = incoming;
			Entries.Clear();
			foreach (KeyValuePair<string, T> pair in incoming)
				Entries[pair.Key] = pair.Value;
			MarkChanged(this);
		}

		private static bool SameEntries(Dictionary<string, T> a, Dictionary<string, T> b)
		{
			if (a.Count != b.Count)
				return false;
			foreach (KeyValuePair<string, T> pair in a)
			{
				T other;
				if (!b.TryGetValue(pair.Key, out other) || !Equals(pair.Value, other))
					return false;
			}
			return true;
		}

		public void SetDummyValue(Dictionary<string, T> values)
		{
			Entries.Clear();
			foreach (KeyValuePair<string, T> pair in values)
				Entries[pair.Key] = pair.Value;
			HasDummyValue = true;
		}

		protected override object EntryData(T entry)
		{
			return entry;
		}
	}

	/// <summary>Key to child object of type T, created from the data as it arrives.</summary>
	public class FirebaseObjectDictionary<T> : FirebaseDictionary<T> where T : CoreFirebaseObject
	{
		public FirebaseObjectDictionary(bool isDummyObject, string pathWithName, string objectName)
			: base(isDummyObject, pathWithName, objectName)
		{
		}

		public T CreateChildObject(string key)
		{
			return Create<T>(typeof(T), IsDummyObject, RESTWrapper.CombinePath(PathWithName, key), key, this);
		}

		protected override void _InternalUpdateLocalData(object data, UpdateTypes updateType)
		{
			Dictionary<string, object> dict = data as Dictionary<string, object> ?? new Dictionary<string, object>();
			foreach (string key in new List<string>(Entries.Keys))
			{
				if (!dict.ContainsKey(key) || dict[key] == null)
				{
					Entries.Remove(key);
					MarkChanged(this);
				}
			}
			foreach (KeyValuePair<string, object> pair in dict)
			{
				if (pair.Value == null)
					continue;
				T item;
				if (!Entries.TryGetValue(pair.Key, out item))
				{
					Entries[pair.Key] = item = CreateChildObject(pair.Key);
					MarkChanged(this);
				}
				item.ApplyData(pair.Value, updateType);
			}
		}

		protected override object EntryData(T entry)
		{
			return entry.Data();
		}

		/// <summary>A dummy entry writes what is set on it; a live one, its data.</summary>
		protected override void WriteEntry(string key, T entry, Dictionary<string, object> body)
		{
			if (entry.IsDummyObject)
				entry.WritePatch(key, body);
			else
				base.WriteEntry(key, entry, body);
		}
	}
}
