// Stand-in for the game engine: the frame loop that the host calls once a frame. It runs queued
// main-thread actions, Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy (found by name, as
// the engine does), coroutines, and end-of-frame destruction, and advances Time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal MonoBehaviour Owner;
		internal Coroutine WaitingOn;
		internal bool AtEndOfFrame;
		internal bool Done;
		internal int LastStepFrame;
	}

	public static class EngineHost
	{
		private static readonly ConcurrentQueue<Action> MainThreadQueue = new ConcurrentQueue<Action>();
		private static readonly List<GameObject> GameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		private static readonly List<Object> DestroyQueue = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> Messages = new Dictionary<string, MethodInfo>();
		private static List<MonoBehaviour> DeferredAwake;

		/// <summary>Exceptions thrown by scripts; the engine logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		private static int Generation;
		private static readonly AsyncLocal<int> StartedIn = new AsyncLocal<int>();

		/// <summary>Queues an action for the start of the next frame; safe from any thread. An action
		/// from work started before the last Reset is dropped, as a restart of the app drops it.</summary>
		public static void Post(Action action)
		{
			int startedIn = StartedIn.Value;
			MainThreadQueue.Enqueue(() =>
			{
				if (startedIn == Generation)
					action();
			});
		}

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;

			int pending = MainThreadQueue.Count;
			Action action;
			while (pending-- > 0 && MainThreadQueue.TryDequeue(out action))
				Guard(action);

			// A frame here runs only queued actions, Start, Update, coroutines, LateUpdate and
			// destruction; Unity's FixedUpdate and OnGUI are never sent.
			List<MonoBehaviour> snapshot = new List<MonoBehaviour>(Behaviours);
			foreach (MonoBehaviour b in snapshot)
			{
				if (Runs(b) && !b.Started)
				{
					b.Started = true;
					SendMessage(b, "Start");
				}
			}
			foreach (MonoBehaviour b in snapshot)
			{
				if (Runs(b) && b.Started)
					SendMessage(b, "Update");
			}
			StepCoroutines(false);
			foreach (MonoBehaviour b in snapshot)
			{
				if (Runs(b) && b.Started)
					SendMessage(b, "LateUpdate");
			}
			StepCoroutines(true);

			while (DestroyQueue.Count > 0)
			{
				Object obj = DestroyQueue[0];
				DestroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			Input.EndFrame();
		}

		/// <summary>Destroys every object and clears every queue, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in new List<GameObject>(GameObjects))
			{
				if (go && go.transform.parent == null)
					DestroyNow(go);
			}
			GameObjects.Clear();
			Behaviours.Clear();
			Coroutines.Clear();
			DestroyQueue.Clear();
			Exceptions.Clear();
			StartedIn.Value = ++Generation;
			Action ignored;
			while (MainThreadQueue.TryDequeue(out ignored)) { }
		}

		/// <summary>The phone pausing (true) or resuming (false) the app: OnApplicationPause on every behaviour.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in new List<MonoBehaviour>(Behaviours))
			{
				MethodInfo method = FindMessage(b.GetType(), "OnApplicationPause", typeof(bool));
				if (method != null && !b.IsDestroyed)
					Guard(() => method.Invoke(b, new object[] { paused }));
			}
		}

		private static bool Runs(MonoBehaviour b)
		{
			return !b.IsDestroyed && b.isActiveAndEnabled && !DestroyQueue.Contains(b.gameObject);
		}

		internal static void RegisterGameObject(GameObject go)
		{
			GameObjects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			Behaviours.Add(b);
			if (DeferredAwake != null)
			{
				DeferredAwake.Add(b);
				return;
			}
			// Awake is sent at once, even when the object is inactive, unlike Unity, which waits
			// until the object is first active.
			SendMessage(b, "Awake");
			RefreshEnabled(b);
		}

		/// <summary>While a prefab is built, Awake waits until its serialized fields are filled.</summary>
		internal static void BeginDeferredAwake()
		{
			DeferredAwake = new List<MonoBehaviour>();
		}

		internal static void EndDeferredAwake()
		{
			List<MonoBehaviour> created = DeferredAwake;
			DeferredAwake = null;
			foreach (MonoBehaviour b in created)
				SendMessage(b, "Awake");
			foreach (MonoBehaviour b in created)
				RefreshEnabled(b);
		}

		/// <summary>Sends OnEnable/OnDisable to the behaviours under go whose active state changed.</summary>
		internal static void RefreshEnabled(GameObject go)
		{
			if (go.IsDestroyed || DeferredAwake != null)
				return;
			foreach (Component c in new List<Component>(go.Components))
			{
				Behaviour b = c as Behaviour;
				if (b != null)
					RefreshEnabled(b);
			}
			foreach (Transform child in new List<Transform>(go.transform.Children))
				RefreshEnabled(child.gameObject);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			bool now = b.isActiveAndEnabled;
			if (now == b.WasActiveAndEnabled || b.IsDestroyed)
				return;
			b.WasActiveAndEnabled = now;
			if (b is MonoBehaviour)
				SendMessage(b, now ? "OnEnable" : "OnDisable");
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!DestroyQueue.Contains(obj))
				DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in new List<Transform>(go.transform.Children))
					DestroyNow(child.gameObject);
				foreach (Component c in new List<Component>(go.Components))
					DestroyComponent(c);
				if (go.transform.parent != null)
					go.transform.parent.Children.Remove(go.transform);
				go.IsDestroyed = true;
				GameObjects.Remove(go);
				return;
			}
			Component component = obj as Component;
			if (component != null)
			{
				DestroyComponent(component);
				component.gameObject.Components.Remove(component);
				return;
			}
			obj.IsDestroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.WasActiveAndEnabled)
				{
					b.WasActiveAndEnabled = false;
					SendMessage(b, "OnDisable");
				}
				SendMessage(b, "OnDestroy");
				Behaviours.Remove(b);
				StopCoroutines(b);
			}
			c.IsDestroyed = true;
		}

		private static void SendMessage(Component target, string message)
		{
			MethodInfo method = FindMessage(target.GetType(), message);
			if (method == null)
				return;
			Guard(() => method.Invoke(target, null));
		}

		private static MethodInfo FindMessage(Type type, string message, params Type[] parameters)
		{
			string key = type.FullName + ":" + message + parameters.Length;
			MethodInfo method;
			if (Messages.TryGetValue(key, out method))
				return method;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
				if (method != null)
					break;
			}
			Messages[key] = method;
			return method;
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		private static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { Owner = owner };
			co.Stack.Push(routine);
			Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in Coroutines)
			{
				if (co.Owner == (object)owner)
					co.Done = true;
			}
			Coroutines.RemoveAll(co => co.Done);
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in new List<Coroutine>(Coroutines))
			{
				if (co.Done || co.AtEndOfFrame != endOfFrame || co.LastStepFrame == Time.frameCount && !endOfFrame)
					continue;
				// A coroutine on an inactive object is only paused here and resumes when the
				// object is active again, unlike Unity, which stops a behaviour's coroutines when
				// its object is deactivated.
				if (co.Owner.IsDestroyed || !co.Owner.gameObject.activeInHierarchy)
					continue;
				if (co.WaitingOn != null && !co.WaitingOn.Done)
					continue;
				co.WaitingOn = null;
				co.AtEndOfFrame = false;
				Step(co);
			}
			Coroutines.RemoveAll(co => co.Done);
		}

		private static void Step(Coroutine co)
		{
			co.LastStepFrame = Time.frameCount;
			while (co.Stack.Count > 0)
			{
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					break;
				}
				if (!moved)
				{
					co.Stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.Stack.Push((IEnumerator)current);
					continue;
				}
				co.WaitingOn = current as Coroutine;
				co.AtEndOfFrame = current is WaitForEndOfFrame;
				return;
			}
			co.Done = true;
		}
	}
}
