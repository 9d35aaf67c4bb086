/*
 * Toggle switch whose knob slides between two ends by drag; a tap, or a drag past halfway, reports
 * the requested state through the callback, while SetState moves the knob and stores IsOn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MfUnity.Extensions;

/// <summary>
/// Simple wrapper that toggles visibility on a child image and sets the onclick behavior.
/// </summary>
public class SlideButton : Selectable, IPointerClickHandler, IDragHandler, IEndDragHandler
{
	public RectTransform KnobPanel;
	public RectTransform SliderPanel;
	public Image SliderImage;
	public Outline[] Outlines;

	private bool IsOn;
	private System.Action<bool> OnClickAction;
	private Color ActiveColor = new Color(0.302f, 0.847f, 0.396f);
	private Color InactiveColor = new Color(0.839f, 0.808f, 0.776f);

	/// <summary>
	/// The knob centre travels from half the knob width to the panel width minus that; a 100-wide
	/// panel with a 40-wide knob gives 20 to 80.
	/// </summary>
	private float SlideMin { get { return this.KnobPanel.rect.width / 2.0f; } }
	private float SlideMax { get { return this.SliderPanel.rect.width - this.SlideMin; } }

	public void Initialize(Transform anchor, System.Action<bool> onClick, bool isOn = false)
	{
		this.transform.SetParent(anchor, false);

		this.OnClickAction = onClick;
		this.SetState(isOn);
	}

	public void UpdateKnob(float value)
	{
		// Value 0 puts the knob at SlideMin and 1 at SlideMax, with colours blended the same way;
		// the Lerps clamp, so overshooting drags stay at the ends.
		this.KnobPanel.anchoredPosition = Vector2.right * Mathf.Lerp(this.SlideMin, this.SlideMax, value);
		this.SliderImage.color = Color.Lerp(Color.white, this.ActiveColor, value);
		foreach (var outline in this.Outlines)
		{
			outline.effectColor = Color.Lerp(this.InactiveColor, this.ActiveColor, value);
		}
	}

	public void SetState(bool isOn)
	{
		this.UpdateKnob(isOn ? 1.0f : 0.0f);
		this.IsOn = isOn;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// When on, the offset of one panel width starts the drag from 1: dragging 50 left on a
		// 100-wide panel gives (-50+100)/100 = 0.5.
		if (this.IsOn)
			this.UpdateKnob((eventData.position.x - eventData.pressPosition.x + this.SliderPanel.rect.width) / this.SliderPanel.rect.width);
		else
			this.UpdateKnob( (eventData.position.x - eventData.pressPosition.x) / this.SliderPanel.rect.width);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Letting go past half the knob's travel, toward the other end, counts as a toggle. With
		// 20 to 80 that is 30 units. A shorter drag snaps back.
		float halfDist = (this.SlideMax - this.SlideMin) / 2.0f;
		float dist = this.IsOn ? eventData.pressPosition.x - eventData.position.x : eventData.position.x - eventData.pressPosition.x;

		// A toggle only invokes the callback with the opposite state; IsOn changes only when
		// SetState is called.
		if (dist > halfDist )
			this.OnClickAction.SafeInvoke(!this.IsOn);
		else
			SetState(this.IsOn);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		this.OnClickAction.SafeInvoke(!this.IsOn);
	}
}
