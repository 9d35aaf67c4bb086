/*
 * Fills the legal page of a DeckPopup. It tints the popup teal and white, adds an info button on
 * the popup's animated source transform, and offers handlers that open the terms and privacy
 * pages.
 */
using MfUnity.Localization;
using UnityEngine;

public class LegalJargon : PopupContent {
    private InfoButton InfoButton;

    /// <summary>
    /// The info button sits under the popup, not under this content, so it is destroyed here
    /// explicitly.
    /// </summary>
    private void OnDestroy() {
        if (InfoButton) {
            Destroy(InfoButton.gameObject);
        }
    }

    public override void Initialize(DeckPopup popup) {
        base.Initialize(popup);

        popup.SetColors(new Color(0.098f, 0.616f, 0.667f), Color.white);

        if (!InfoButton) {
            InfoButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "InfoButton")).GetComponent<InfoButton>();
            InfoButton.transform.SetParent(Popup.SourceAnimTransform, false);
        }
        InfoButton.SetInfo(Loc.Get("home_ui__legal_button"), HomeSet.LegalColor, null);
        InfoButton.gameObject.SetActive(true);
    }

    public void OnTermsOfServiceClicked() {
        Application.OpenURL("http://publisher.example/terms");
    }

    public void OnPrivacyPolicyClicked() {
        Application.OpenURL("http://publisher.example/privacy-policy");
    }
}
