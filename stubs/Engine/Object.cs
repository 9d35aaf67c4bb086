// Stand-in for the game engine: the object model (Object with the engine's fake null, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform). It keeps state and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		internal bool IsDestroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.IsDestroyed;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
				return !a && !b;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Only reference identity counts here, whereas in Unity a destroyed object also Equals
		/// null.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			// Only the name is returned, whereas Unity adds the type in brackets, as "Player
			// (UnityEngine.GameObject)".
			return name;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj)
				EngineHost.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
				EngineHost.DestroyNow(obj);
		}

		/// <summary>
		/// Unity can clone any object, but here only GameObjects and components from prefabs loaded
		/// through Resources can be cloned, and other types throw.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject go = original as GameObject;
			if (go != null)
				return Prefabs.Instantiate(go) as T;
			Component component = original as Component;
			if (component != null)
				return Prefabs.Instantiate(component.gameObject).GetComponent(component.GetType()) as T;
			throw new NotSupportedException("Instantiate of " + original.GetType().Name);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal PrefabSpec Prefab;
		private bool _active = true;

		public GameObject(string name)
		{
			this.name = name;
			// Unity gives a GameObject made this way a plain Transform, whereas here it gets a
			// RectTransform.
			transform = new RectTransform();
			transform.gameObject = this;
			Components.Add(transform);
			EngineHost.RegisterGameObject(this);
		}

		internal GameObject(string name, PrefabSpec prefab)
		{
			this.name = name;
			Prefab = prefab;
			_active = false;
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_active == value)
				return;
			_active = value;
			EngineHost.RefreshEnabled(this);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in Components)
			{
				T t = c as T;
				if (t != null && !c.IsDestroyed)
					return t;
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in Components)
			{
				if (type.IsInstanceOfType(c) && !c.IsDestroyed)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in Components)
			{
				T t = c as T;
				if (t != null && !c.IsDestroyed)
					found.Add(t);
			}
			return found.ToArray();
		}

		/// <summary>Active ones only, this object first, then its children in order.</summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			if (activeInHierarchy)
			{
				found.AddRange(GetComponents<T>());
				foreach (Transform child in transform.Children)
					found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Components.Add(c);
			EngineHost.RegisterComponent(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;
		internal bool WasActiveAndEnabled;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				EngineHost.RefreshEnabled(this);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component
	{
		private Transform _parent;
		internal readonly List<Transform> Children = new List<Transform>();

		/// <summary>
		/// These are separate fields here, so setting one leaves the other unchanged, whereas Unity
		/// derives position from localPosition through the parents.
		/// </summary>
		public Vector3 position;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return Children.Count; } }

		public Transform GetChild(int index)
		{
			return Children[index];
		}

		/// <summary>
		/// worldPositionStays is ignored and no position is adjusted, unlike in Unity.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (_parent == newParent)
				return;
			if (_parent != null)
				_parent.Children.Remove(this);
			_parent = newParent;
			if (newParent != null)
				newParent.Children.Add(this);
			EngineHost.RefreshEnabled(gameObject);
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent == null)
				return;
			_parent.Children.Remove(this);
			_parent.Children.Insert(Math.Max(0, Math.Min(index, _parent.Children.Count)), this);
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		public Rect rect
		{
			// This assumes point anchors and a centred pivot, whereas Unity also takes the anchor
			// spread and pivot into account.
			get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal)
				sizeDelta.x = size;
			else
				sizeDelta.y = size;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
