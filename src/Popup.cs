/*
 * Popup makes Back close its set. PopupContent attaches itself under a DeckPopup's content anchor,
 * activates itself and keeps the graphic arrays for the main and other colours.
 */
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;

public abstract class Popup : Set
{
    public GameObject BlurPanel;

    public override void OnBackClicked()
    {
        this.CloseSet();    
    }
}

public class PopupContent : MonoBehaviour
{
    public Graphic[] MainColorGraphics;
    public Graphic[] OtherColorGraphics;

    protected DeckPopup Popup;

    public virtual void Initialize(DeckPopup popup)
    {
        this.Popup = popup;
        this.transform.SetParent(popup.ContentAnchor, false);
        this.gameObject.SetActive(true);
    }
}
