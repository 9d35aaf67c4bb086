/*
 * Shows every deck as a button, placing unlocked decks under one anchor and the rest under
 * another, and marks the deck chosen for the next round. Buttons are built on focus and rebuilt in
 * Update whenever the owned-decks version changes, reusing the same instances each time. Clicking
 * the current deck only shows a warning; any other deck opens a deck popup. The set also offers
 * the remove-ads purchase and closes after an exit animation.
 */
using Code.Game.Networking;
using Core.Analytics;
using Firebase;
using IAP;
using Code.Plugins.MoPubPlugin;
using UnityEngine;
using MfUnity;

using MfUnity.UI.UIAnim;
using UnityEngine.UI;
using MfUnity.Localization;
using MfUnity.Extensions;

#pragma warning disable 168,219
#pragma warning disable 1591

public class ChangeDeckSet : Set
{
    public UIAnim CloseUIAnim;
    public RectTransform OwnedDeckAnchor;
    public RectTransform BuyDeckAnchor;

    private DeckButton[] DeckButtons;
    /// <summary>
    /// Last owned-decks version drawn; Update compares against it so the buttons are redrawn only
    /// after the owned decks change.
    /// </summary>
    private int OwnedDeckVersion;

    public override void Update()
    {
        base.Update();

        if (OwnedDeckVersion != Player.PlayerPrivateInstance.OwnedDecks.Version)
        {
            RefreshDecks();
            OwnedDeckVersion = Player.PlayerPrivateInstance.OwnedDecks.Version;
        }
    }

    public override void OnSetFocus()
    {
        base.OnSetFocus();

        RefreshDecks();
    }

    private void RefreshDecks()
    {
        OwnedDeckVersion = Player.PlayerPrivateInstance.OwnedDecks.Version;

        // The button array is sized from the deck count on the first refresh and reused
        // afterwards, so later refreshes only rebind and re-parent the existing buttons.
        if (DeckButtons == null)
        {
            DeckButtons = new DeckButton[GameData.DecksData.AllDecks.Count];
        }

        for (int i = 0; i < GameData.DecksData.AllDecks.Count; ++i)
        {
            DeckTemplate deck = GameData.DecksData.AllDecks[i];

            if (DeckButtons[i] == null)
            {
                DeckButtons[i] = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "DeckButton")).GetComponent<DeckButton>();
            }

            DeckButtons[i].SetDeck(deck, OnDeckClicked);

            // Re-parenting on every refresh moves a deck from the buy anchor to the owned anchor
            // once it unlocks.
            DeckButtons[i].transform.SetParent(deck.IsUnlocked ? OwnedDeckAnchor : BuyDeckAnchor, false);
            DeckButtons[i].SetSelected(Player.GameInstance.DeckNameForNextRound == deck.RowName);
            DeckButtons[i].gameObject.SetActive(true);
        }
    }

    private void OnDeckClicked(DeckButton deckButton)
    {
        if (Player.GameInstance.DeckNameForNextRound == deckButton.Deck.RowName)
        {
            Manager.OpenSet<WarningPopup>(set =>
            {
                set.Ok(Loc.Get("change_deck_ui__current_deck"));
            });

            return;
        }

        Manager.OpenSet<DeckPopup>(set =>
        {
            set.PlayDeckUIAnim(deckButton);
            OpenDeck openDeck = set.ShowContent<OpenDeck>();
            openDeck.SetDeck(deckButton.Deck);
        });
    }

    //---------------------------------------------------------
    //
    // BUTTONS
    //
    //---------------------------------------------------------

    public void OnRemoveAdsClicked()
    {
        IAPManager.PurchaseProduct(GameData.IapData.GetIapItemByRowName("remove_ads"),
            purchase =>
            {
                App.Inst.SetManager.OpenSet<WarningPopup>(set =>
                {
                    set.Ok(Loc.Get("popup_ui__ads_removed"));
                });
            },
            (cancelled) =>
            {
                // A cancelled purchase stays silent; only a failure that was not a cancellation is
                // logged.
                if (!cancelled)
                {
                    Debug.LogError("remove ads iap error");
                }
            });
    }

    public override void OnBackClicked()
    {
        // The loading popup covers the close animation and is closed in its completion callback
        // just before the set itself closes.
        LoadingPopup loading = LoadingPopup.Create();

        CloseUIAnim.Animate(() =>
        {
            loading.Close();

            CloseSet();
        });
    }
}
