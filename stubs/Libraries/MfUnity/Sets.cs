// Stands in for the maker's framework (MfUnity.UI.Set): a stack of screens ("sets"). OpenSet queues an
// open that the manager runs on its next frame; OpenImmediate opens at once. Opening creates the set
// through CreateSet, runs SatisfySetRequirements, pushes it, calls Initialize once and then the
// caller's onInit. The topmost set that is not marked [IgnoreSetFocus] has the focus: it gets
// OnSetFocus, and the one that loses it gets OnSetFocusOut. AllTogether batches stack changes so that
// the focus moves once, at the end. The phone's back key goes to the top set's OnBackClicked.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MfUnity.UI.Set
{
	public interface IInputBlocker
	{
		void BlockNextFrame();
	}

	/// <summary>A set marked with this takes no focus and moves none (a loading overlay).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class IgnoreSetFocusAttribute : Attribute { }

	public class Set : MonoBehaviour
	{
		private readonly List<Canvas> _MainCanvases = new List<Canvas>();

		public SetManager Manager { get; internal set; }
		public List<Canvas> MainCanvases { get { return _MainCanvases; } }
		public virtual string RequiredScene { get { return "Main"; } }
		public virtual bool multiTouchEnabled { get { return true; } }

		public virtual bool UseSoftClose()
		{
			return false;
		}

		protected virtual void Initialize() { }

		internal void InitializeOnce()
		{
			Initialize();
		}

		protected virtual void CloseSet()
		{
			Manager.CloseSet((global::Set)this);
		}

		public virtual void Update() { }
		public virtual void OnSetFocus() { }
		public virtual void OnSetFocusOut() { }
		public virtual void OnDestroy() { }

		public virtual void OnBackClicked()
		{
			CloseSet();
		}
	}

	public abstract class SetManager : MonoBehaviour
	{
		private class Opening
		{
			public Type Type;
			public Action<global::Set> OnInit;
			public global::Set Set;
		}

		private readonly List<global::Set> _SetStack = new List<global::Set>();
		private readonly List<Opening> Queue = new List<Opening>();
		private global::Set Focused;
		private int BatchDepth;

		public Camera Camera { get; private set; }
		public List<global::Set> SetStack { get { return _SetStack; } }
		public global::Set CurrentSet { get { return _SetStack.Count > 0 ? _SetStack[_SetStack.Count - 1] : null; } }

		protected virtual void Awake()
		{
			Camera = gameObject.AddComponent<Camera>();
		}

		protected abstract IAsyncToken<GameObject> CreateSet(bool async, string setname);
		protected abstract IInputBlocker GetInputBlocker();
		protected abstract string GetLevelName();
		protected abstract void UnloadSetAssets(string setname);

		protected virtual void SatisfySetRequirements(global::Set set, Action onfinish)
		{
			if (onfinish != null)
				onfinish();
		}

		protected virtual void AssignCanvasSortOrders() { }

		public void ConfigureCanvas(Canvas canvas)
		{
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = Camera;
			canvas.planeDistance = 1000;
		}

		protected virtual void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && CurrentSet)
				CurrentSet.OnBackClicked();

			// Opens queued before this frame are handled now; opens queued by them wait a frame.
			foreach (Opening opening in Queue.ToArray())
			{
				if (opening.Set != null)
					continue;
				try
				{
					Create(opening, false);
				}
				catch
				{
					Queue.Remove(opening);
					throw;
				}
			}
		}

		public void OpenSet<T>(Action<T> onInit = null) where T : global::Set
		{
			OpenSet<T>(typeof(T), onInit);
		}

		public void OpenSet<T>(Type type, Action<T> onInit) where T : global::Set
		{
			Queue.Add(new Opening { Type = type, OnInit = Wrap(onInit) });
		}

		public T OpenImmediate<T>(Action<T> onInit = null) where T : global::Set
		{
			Opening opening = new Opening { Type = typeof(T), OnInit = Wrap(onInit) };
			Queue.Add(opening);
			Create(opening, true);
			return (T)opening.Set;
		}

		private static Action<global::Set> Wrap<T>(Action<T> onInit) where T : global::Set
		{
			return onInit == null ? (Action<global::Set>)null : set => onInit((T)set);
		}

		private void Create(Opening opening, bool immediate)
		{
			GameObject go = null;
			CreateSet(!immediate, opening.Type.Name).OnSucceeded(created => go = created);
			go.SetActive(false);
			opening.Set = (global::Set)go.GetComponent(opening.Type);
			opening.Set.Manager = this;
			GetInputBlocker().BlockNextFrame();
			if (immediate)
			{
				SatisfySetRequirements(opening.Set, null);
				Push(opening);
			}
			else
			{
				SatisfySetRequirements(opening.Set, () => Push(opening));
			}
		}

		private void Push(Opening opening)
		{
			if (!Queue.Remove(opening))
				return;
			global::Set set = opening.Set;
			using (AllTogether())
			{
				_SetStack.Add(set);
				set.gameObject.SetActive(true);
				set.InitializeOnce();
				if (opening.OnInit != null)
					opening.OnInit(set);
			}
		}

		public void CloseSet(global::Set set)
		{
			if (!_SetStack.Remove(set))
				return;
			using (AllTogether())
			{
				if (Focused == set)
					Focused = null;
				Destroy(set.gameObject);
				UnloadSetAssets(set.GetType().Name);
			}
		}

		/// <summary>Changes made while this is open move the focus once, when the last one is disposed.</summary>
		public IDisposable AllTogether()
		{
			BatchDepth++;
			return new Batch(this);
		}

		private sealed class Batch : IDisposable
		{
			private SetManager Manager;

			public Batch(SetManager manager)
			{
				Manager = manager;
			}

			public void Dispose()
			{
				if (Manager == null)
					return;
				SetManager manager = Manager;
				Manager = null;
				if (--manager.BatchDepth == 0)
					manager.StackChanged();
			}
		}

		private void StackChanged()
		{
			AssignCanvasSortOrders();
			global::Set top = null;
			for (int i = _SetStack.Count - 1; i >= 0 && top == null; i--)
			{
				if (!Attribute.IsDefined(_SetStack[i].GetType(), typeof(IgnoreSetFocusAttribute)))
					top = _SetStack[i];
			}
			if (top == Focused)
				return;
			global::Set previous = Focused;
			Focused = top;
			if (previous)
				previous.OnSetFocusOut();
			if (top)
				top.OnSetFocus();
		}

		public virtual void GoToSet<T>(bool popToIfExists, Action<T> onInit = null, bool ignoreInheritance = true) where T : global::Set
		{
			T set = (T)GetSetByTypeTopmost(typeof(T), ignoreInheritance);
			if (!set)
				OpenSet<T>(onInit);
			else if (popToIfExists)
				PopToSet<T>(set, onInit);
			else if (onInit != null)
				onInit(set);
		}

		public void PopToSet<T>(T set, Action<T> onInit) where T : global::Set
		{
			using (AllTogether())
			{
				while (_SetStack.Count > 0 && CurrentSet != set)
					CloseSet(CurrentSet);
				if (onInit != null)
					onInit(set);
			}
		}

		public void PopAllSets()
		{
			using (AllTogether())
			{
				while (_SetStack.Count > 0)
					CloseSet(CurrentSet);
			}
		}

		public global::Set GetSetByTypeTopmost(Type type, bool ignoreInheritance)
		{
			for (int i = _SetStack.Count - 1; i >= 0; i--)
			{
				global::Set set = _SetStack[i];
				if (ignoreInheritance ? set.GetType() == type : type.IsInstanceOfType(set))
					return set;
			}
			return null;
		}

		public T GetSetByTypeTopmost<T>() where T : global::Set
		{
			return (T)GetSetByTypeTopmost(typeof(T), false);
		}

		public bool IsSetQueued<T>() where T : global::Set
		{
			return Queue.Exists(opening => typeof(T).IsAssignableFrom(opening.Type));
		}

		public bool IsSetOnStackOrQueued<T>() where T : global::Set
		{
			return IsSetQueued<T>() || GetSetByTypeTopmost<T>() != null;
		}
	}
}
