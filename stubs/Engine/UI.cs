// Stand-in for the game engine's UI and event system: the components keep their state (text, colour,
// sprite, material, interactable, input text with its per-character validation, scroll content) and
// draw nothing. The host calls the event interfaces and the input field's typing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		private readonly List<Action> Listeners = new List<Action>();

		public void AddListener(Action call) { Listeners.Add(call); }

		public void Invoke()
		{
			foreach (Action call in Listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		private Color _color = Color.white;

		public virtual Color color { get { return _color; } set { _color = value; } }
		/// <summary>
		/// A material that was never set stays null here, whereas Unity's getter falls back to the
		/// default material.
		/// </summary>
		public virtual Material material { get; set; }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		private string _text = string.Empty;

		public virtual string text { get { return _text; } set { _text = value; } }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		private bool _interactable = true;

		public bool interactable { get { return _interactable; } set { _interactable = value; } }

		/// <summary>
		/// This does nothing, whereas Unity's version selects the control and shows its pressed
		/// state.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
	}

	/// <summary>
	/// Unlike Unity's Button, this one handles no click event and never checks interactable;
	/// onClick runs only when it is invoked directly.
	/// </summary>
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

		private ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }
	}

	public class InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		private string _text = string.Empty;

		/// <summary>0 means no limit.</summary>
		public int characterLimit { get; set; }
		public bool isFocused { get; set; }
		public OnValidateInput onValidateInput { get; set; }

		public string text { get { return _text; } set { _text = value ?? string.Empty; } }

		/// <summary>Types the characters one by one: each goes through onValidateInput, which rejects it by
		/// returning '\0', and none is added past characterLimit.</summary>
		public void Type(string typed)
		{
			foreach (char typedChar in typed)
			{
				if (characterLimit > 0 && _text.Length >= characterLimit)
					break;
				char c = onValidateInput == null ? typedChar : onValidateInput(_text, _text.Length, typedChar);
				if (c != '\0')
					_text += c;
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		private RectTransform _viewport;
		private RectTransform _content;

		/// <summary>
		/// The default here is Unrestricted, whereas Unity's ScrollRect starts as Elastic.
		/// </summary>
		public MovementType movementType { get; set; }

		/// <summary>Created with the scroll view, as the engine's default scroll view has them.</summary>
		public RectTransform viewport { get { Build(); return _viewport; } }
		public RectTransform content { get { Build(); return _content; } }

		private void Build()
		{
			if (_viewport != null)
				return;
			GameObject viewportObject = new GameObject("Viewport");
			viewportObject.transform.SetParent(transform, false);
			GameObject contentObject = new GameObject("Content");
			contentObject.transform.SetParent(viewportObject.transform, false);
			_viewport = (RectTransform)viewportObject.transform;
			_content = (RectTransform)contentObject.transform;
		}
	}

	public class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect
	{
		/// <summary>
		/// The default here is all zeros, whereas Unity's is black at half alpha.
		/// </summary>
		public Color effectColor { get; set; }
	}

	public class Outline : Shadow { }
}
