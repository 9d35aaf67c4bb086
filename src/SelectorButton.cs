using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MfUnity.Extensions;

/// <summary>
/// Simple wrapper that toggles visibility on a child image and sets the onclick behavior.
/// </summary>
public class SelectorButton : Selectable, IPointerClickHandler
{
	public Image Image;
	public Text Text;

	private System.Action<SelectorButton> OnClickAction;

	/// <summary>
	/// The button is reparented keeping its local layout. isOn only sets the child image, and
	/// clicks just report this button.
	/// </summary>
	public void Initialize(Transform anchor, string text, System.Action<SelectorButton> onClick, bool isOn = false)
	{
		this.transform.SetParent(anchor, false);

		this.Text.text = text;
		this.OnClickAction = onClick;
		this.SetState(isOn);
	}

	public void SetState(bool isOn)
	{
		// The child image is the only visual state kept. The caller decides which button is on.
		this.Image.gameObject.SetActive(isOn);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		this.OnClickAction.SafeInvoke(this);
	}
}
