/*
 * Renders a deck as a button: its localized name in an outlined, shadowed font, its sprite, its
 * colors and a sale banner. Clicks play a zoom sound and go to the callback given to SetDeck.
 */
using System;
using MfUnity.Extensions;
using MfUnity.UI.Set;
using UnityEngine;
using UnityEngine.UI;

public class DeckButton : MonoBehaviour {
    public Image DeckShadow;
    public Button Button;
    public Image Image;
    public Text Text;
    public GameObject SelectedPanel;
    public GameObject SaleBanner;

    [NonSerialized]
    public DeckTemplate Deck;
	private Action<DeckButton> OnClickAction;
	private Material TextMaterial;

	public void SetDeck(DeckTemplate deck, Action<DeckButton> onClick = null) {
		Deck = deck;

        // A material copy of its own, made on the first call, lets each button carry its own colors
        // instead of changing the shared asset.
        if (TextMaterial == null) {
            TextMaterial = new Material(ResourceCache.Inst.LoadShaderMaterial("UI-PsychFont-Outline-Shadow", false));
        }
        Text.material = TextMaterial;

        Color c;

        // MainColor becomes the text shadow. OtherColor, parsed into the same variable next, sets
        // both the outline and the DeckShadow image.
        ColorUtil.TryParseHtmlColor(deck.MainColor, out c);
        Text.material.SetColor(ResourceCache.ShaderPropertyShadowColor, c);

        ColorUtil.TryParseHtmlColor(deck.OtherColor, out c);
        Text.material.SetColor(ResourceCache.ShaderPropertyOutlineColor, c);

        DeckShadow.color = c;
        Text.material.SetFloat(ResourceCache.ShaderPropertyStripeWidth, 7.5f);

        Text.text = deck.GetLocalizedName();

		Image.SetSprite(ResourceCache.Inst.LoadDeckSprite(deck.RowName));

        OnClickAction = onClick;

		// Without a callback the button is display-only, as when CountdownPanel shows the next
		// deck.
		Button.interactable = (onClick != null);

        // Set on every call because the button may be reused for another deck.
        SaleBanner.SetActive(Deck.IsOnFreeSale());
    }

    public void SetSelected(bool isSelected) {
		if (SelectedPanel) {
			SelectedPanel.SetActive(isSelected);
		}
	}

	public void OnClicked() {
        PsychAudio.Inst.PlayOnce("DeckZoom");
        OnClickAction.SafeInvoke(this);
	}
}
