// Stand-in for the game engine: Resources and prefabs. A prefab is Resources/<path>.json in the build
// output, naming the component type of its root (none for a plain object) and, where needed, array
// sizes and plain values:
//   { "component": "HomeSet", "arrays": { "InfoButtonAnchors": 4 }, "values": { "Duration": 0.5 },
//     "parents": { "Text": "Panel" } }
// Instantiate builds a fresh GameObject with that component and fills its serialized fields of engine
// object types with child GameObjects named after the field (Field[0]... for arrays), recursively
// for MonoBehaviour fields; "parents" moves a field's object under another's, so that hiding a panel
// hides what is in it. That stands in for the views that the engine's editor holds. Other assets
// that the project lacks (sprites, materials, audio) load as null, as missing art does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal sealed class PrefabSpec
	{
		public string Component;
		public Dictionary<string, int> Arrays = new Dictionary<string, int>();
		public Dictionary<string, JsonElement> Values = new Dictionary<string, JsonElement>();
		public Dictionary<string, string> Parents = new Dictionary<string, string>();
	}

	public sealed class Resources
	{
		private static readonly Dictionary<string, GameObject> Loaded = new Dictionary<string, GameObject>();

		public static T Load<T>(string path) where T : Object
		{
			if (!typeof(T).IsAssignableFrom(typeof(GameObject)))
				return null;
			GameObject prefab;
			if (!Loaded.TryGetValue(path, out prefab))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (File.Exists(file))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					{
						PrefabSpec spec = new PrefabSpec();
						JsonElement root = doc.RootElement;
						JsonElement e;
						if (root.TryGetProperty("component", out e))
							spec.Component = e.GetString();
						if (root.TryGetProperty("arrays", out e))
						{
							foreach (JsonProperty p in e.EnumerateObject())
								spec.Arrays[p.Name] = p.Value.GetInt32();
						}
						if (root.TryGetProperty("values", out e))
						{
							foreach (JsonProperty p in e.EnumerateObject())
								spec.Values[p.Name] = p.Value.Clone();
						}
						if (root.TryGetProperty("parents", out e))
						{
							foreach (JsonProperty p in e.EnumerateObject())
								spec.Parents[p.Name] = p.Value.GetString();
						}
						// The loaded prefab has no transform or components, unlike a Unity prefab
						// asset, so only Instantiate can use it.
						prefab = new GameObject(Path.GetFileName(path), spec);
					}
				}
				Loaded[path] = prefab;
			}
			return prefab as T;
		}
	}

	internal static class Prefabs
	{
		private const int MaxDepth = 6;

		public static GameObject Instantiate(GameObject prefab)
		{
			PrefabSpec spec = prefab.Prefab;
			if (spec == null)
				throw new NotSupportedException("Only prefabs loaded through Resources can be instantiated");
			// The copy keeps the prefab's name, whereas Unity appends "(Clone)".
			GameObject go = new GameObject(prefab.name);
			EngineHost.BeginDeferredAwake();
			try
			{
				if (spec.Component != null)
					Fill(go.AddComponent(FindType(spec.Component)), spec, "", 0);
				foreach (KeyValuePair<string, string> parent in spec.Parents)
					Child(go, parent.Key).transform.SetParent(Child(go, parent.Value).transform, false);
			}
			finally
			{
				EngineHost.EndDeferredAwake();
			}
			return go;
		}

		private static GameObject Child(GameObject root, string name)
		{
			foreach (Transform child in root.transform.Children)
			{
				if (child.gameObject.name == name)
					return child.gameObject;
			}
			throw new MissingMemberException(root.name, name);
		}

		private static Type FindType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(name, false);
				if (type != null)
					return type;
			}
			throw new TypeLoadException("No component type " + name);
		}

		private static void Fill(Component component, PrefabSpec spec, string prefix, int depth)
		{
			foreach (FieldInfo field in SerializedFields(component.GetType()))
			{
				string path = prefix + field.Name;
				Type type = field.FieldType;
				int size;
				spec.Arrays.TryGetValue(path, out size);
				if (type.IsArray)
				{
					if (field.GetValue(component) != null && size == 0)
						continue;
					Type element = type.GetElementType();
					Array array = Array.CreateInstance(element, size);
					for (int i = 0; i < size; i++)
						array.SetValue(Make(element, field.Name + "[" + i + "]", component.gameObject, spec, path + "[" + i + "].", depth), i);
					field.SetValue(component, array);
				}
				else if (typeof(Object).IsAssignableFrom(type))
				{
					if (field.GetValue(component) == null)
						field.SetValue(component, Make(type, field.Name, component.gameObject, spec, path + ".", depth));
				}
				else if (field.GetValue(component) == null && IsSerializableClass(type))
				{
					field.SetValue(component, Activator.CreateInstance(type));
				}
			}
			foreach (KeyValuePair<string, JsonElement> value in spec.Values)
			{
				if (!value.Key.StartsWith(prefix, StringComparison.Ordinal) || value.Key.IndexOf('.', prefix.Length) >= 0)
					continue;
				string member = value.Key.Substring(prefix.Length);
				Type type = component.GetType();
				FieldInfo f = type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
				{
					f.SetValue(component, value.Value.Deserialize(f.FieldType));
					continue;
				}
				PropertyInfo p = type.GetProperty(member);
				if (p == null)
					throw new MissingMemberException(type.Name, member);
				p.SetValue(component, value.Value.Deserialize(p.PropertyType));
			}
		}

		private static object Make(Type type, string name, GameObject parent, PrefabSpec spec, string path, int depth)
		{
			if (!typeof(Object).IsAssignableFrom(type))
				return IsSerializableClass(type) ? Activator.CreateInstance(type) : null;
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
				return null;
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			if (type == typeof(GameObject))
				return child;
			if (typeof(Transform).IsAssignableFrom(type))
				return child.transform;
			if (type.IsAbstract)
				type = typeof(UnityEngine.UI.Image);
			Component component = child.AddComponent(type);
			if (component is MonoBehaviour && depth < MaxDepth)
				Fill(component, spec, path, depth + 1);
			return component;
		}

		private static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
				&& type != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(type)
				&& type.GetConstructor(Type.EmptyTypes) != null;
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				chain.Insert(0, t);
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
				}
			}
		}
	}
}
