/*
 * Shows a colored label button and forwards clicks to the action given to SetInfo. With no action
 * the button is non-interactable.
 */
using MfUnity.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class InfoButton : MonoBehaviour {
    public Button Button;
    public Image Image;
    public Text Text;

    private Action<InfoButton> OnClickAction;

    public void SetInfo(string text, Color color, Action<InfoButton> onClick) {
        Image.color = color;
        Text.text = text;
        OnClickAction = onClick;
        Button.interactable = (onClick != null);
    }

    public void OnClicked() {
        OnClickAction.SafeInvoke(this);
    }
}
