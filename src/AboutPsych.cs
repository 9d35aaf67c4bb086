/*
 * Fills the about page shown inside a DeckPopup. It tints the popup purple and white, shows the
 * app bundle version and the loaded game-data version, and places an info button on the popup's
 * animated source transform.
 */
using MfUnity.Localization;
using UnityEngine;
using UnityEngine.UI;

public class AboutPsych : PopupContent {
    public Text BuildVersionText;
    public Text DataVersionText;

    private InfoButton InfoButton;

    /// <summary>
    /// The info button is parented under the popup's SourceAnimTransform, not under this content,
    /// so it has to be destroyed here or it would stay behind.
    /// </summary>
    private void OnDestroy() {
        if (InfoButton) {
            Destroy(InfoButton.gameObject);
        }
    }

    public override void Initialize(DeckPopup popup) {
        base.Initialize(popup);

        popup.SetColors(new Color(0.635f, 0.306f, 0.58f), Color.white);

        BuildVersionText.text = Game.Settings.AppSettings.BundleVersion;
        DataVersionText.text = GameData.LoadedDataVersion;

        // The button is created once and reused when Initialize runs again. A null click action
        // leaves it non-interactable.
        if (!InfoButton) {
            InfoButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "InfoButton")).GetComponent<InfoButton>();
            InfoButton.transform.SetParent(Popup.SourceAnimTransform, false);
        }
        InfoButton.SetInfo(Loc.Get("home_ui__about_button"), HomeSet.AboutColor, null);
        InfoButton.gameObject.SetActive(true);
    }

	public void OnMunkyfunClicked() {
		Application.OpenURL("http://studio.example");
	}

    public void OnOtherDeveloperClicked() {
        Application.OpenURL("http://partner.example");
    }
}
