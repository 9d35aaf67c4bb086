/*
 * Shows a tutorial message pointing at a target transform and runs an optional callback when
 * dismissed. Each LateUpdate moves FocusPoint to the target's height and places the info panel and
 * arrow above or below it, depending on where the focus lies. Nothing moves until SetTarget
 * supplies a target, and back does nothing.
 */
using System;
using MfUnity.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSet : Set
{
    public RectTransform FocusPoint;
    public RectTransform InfoPanel;
    public RectTransform ArrowPanel;
    public Text MessageText;

    /// <summary>
    /// Vertical gap between the focus and the info panel; the negated value puts the panel below.
    /// </summary>
    private readonly Vector2 InfoOffset = new Vector2(0f, 440f);

    private Transform Target;
    private bool IsAboveTarget;
    private Action OnCompleteAction;

    public TutorialSet()
    {
    }

    private void LateUpdate()
    {
        if (Target)
        {
            // move our focus anchor always to match the target's y position
            FocusPoint.position = new Vector3(FocusPoint.position.x, Target.position.y, FocusPoint.position.z);

            // swap our arrow above or below based on the anchor position
            if (FocusPoint.anchoredPosition.y > 0 && IsAboveTarget)
            {
                InfoPanel.anchoredPosition = -InfoOffset;
                ArrowPanel.localScale = Vector3.one;
                IsAboveTarget = false;
            }
            else if (FocusPoint.anchoredPosition.y <= 0 && !IsAboveTarget)
            {
                InfoPanel.anchoredPosition = InfoOffset;
                ArrowPanel.localScale = new Vector3(1, -1, 1);
                IsAboveTarget = true;
            }
        }
    }

    public void SetTarget(Transform target, string message, Action onComplete = null)
    {
        Target = target;
        MessageText.text = message;
        OnCompleteAction = onComplete;
    }

    public void OnDismissClicked()
    {
        CloseSet();
        // SafeInvoke is used because onComplete defaults to null.
        OnCompleteAction.SafeInvoke();
    }

    public override void OnBackClicked()
    {
    }
}
