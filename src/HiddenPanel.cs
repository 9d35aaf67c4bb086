/*
 * Implements a horizontal slide switch; off sits at the right end and on at the left. A pointer
 * press records the start point. Update then follows the held mouse and settles to off or on when
 * the button is released or the pointer moves too far vertically. Every frame, the button panel
 * eases toward TargetSlideValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MfUnity.UI.UIAnim;
using System;

public class HiddenPanel : MonoBehaviour, IPointerDownHandler {
    public RectTransform ButtonPanel;
    public RectTransform SliderPanel;

    private bool IsOff;
    private float TargetSlideValue;
    /// <summary>
    /// Vector2.zero means no press is in progress; OnEndDrag resets it.
    /// </summary>
    private Vector2 PressPosition = Vector2.zero;
    private Vector2 LastPosition = Vector2.zero;

    /// <summary>
    /// The range of the button's center. For a slider 200 wide and a button 60 wide, SlideMin is
    /// 30, SlideMax is 170, and half that span, 70, becomes the drag threshold.
    /// </summary>
    private float SlideMin {
        get { return ButtonPanel.rect.width / 2f; }
    }

    private float SlideMax {
        get { return SliderPanel.rect.width - SlideMin; }
    }

    public void Initialize(bool isOff = true) {
        SetState(isOff);
        ButtonPanel.anchoredPosition = Vector2.right * TargetSlideValue;
    }

    private void Update() {
        if (PressPosition != Vector2.zero) {
            float slideDistance = (SlideMax - SlideMin) / 2f;

            if (Input.GetMouseButton(0) && Mathf.Abs(Input.mousePosition.y - PressPosition.y) <= slideDistance) {
                LastPosition = Input.mousePosition;
                OnDrag(LastPosition);
            }
            else {
                OnEndDrag(LastPosition);
            }
        }

        if (!Mathf.Approximately(ButtonPanel.anchoredPosition.x, TargetSlideValue)) {
            // Moves up to 60 units per frame, regardless of frame time.
            ButtonPanel.anchoredPosition = Vector2.MoveTowards(ButtonPanel.anchoredPosition, Vector2.right * TargetSlideValue, 60f);
        }
    }

    public void UpdateTargetSlideValue(float value) {
        // Mathf.Lerp clamps the value to 0..1, so a drag past either end stops at that end.
        TargetSlideValue = Mathf.Lerp(SlideMin, SlideMax, value);
    }

    public void SetState(bool isOff) {
        UpdateTargetSlideValue(isOff ? 1f : 0f);
        IsOff = isOff;
    }

    public void OnPointerDown(PointerEventData eventData) {
        PressPosition = eventData.position;
        LastPosition = eventData.position;
    }

    public void OnDrag(Vector2 pos) {
        if (PressPosition == Vector2.zero) {
            return;
        }

        // When off, the offset is measured from the right end. Dragging 100 left on a 200-wide
        // slider gives 0.5, the middle.
        if (IsOff) {
            UpdateTargetSlideValue((pos.x - PressPosition.x + SliderPanel.rect.width) / SliderPanel.rect.width);
        }
        else {
            UpdateTargetSlideValue((pos.x - PressPosition.x) / SliderPanel.rect.width);
        }
    }

    public void OnEndDrag(Vector2 pos) {
        float slideDistance = (SlideMax - SlideMin) / 2f;
        float xOffset = pos.x - PressPosition.x;
        float yOffset = pos.y - PressPosition.y;

        // Vertical movement past the threshold, or a horizontal move shorter than it toward the
        // other side, keeps the current state. Only a longer move toggles it.
        if (Math.Abs(yOffset) > slideDistance) {
            SetState(IsOff);
        }
        else if (IsOff && xOffset > -slideDistance || !IsOff && xOffset < slideDistance) {
            SetState(IsOff);
        }
        else {
            SetState(!IsOff);
        }

        PressPosition = Vector2.zero;
    }
}
