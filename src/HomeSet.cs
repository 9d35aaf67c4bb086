/*
 * Runs the home screen. It builds the logo and four info buttons once, keeps the coin count, deck
 * buttons and remove-ads entry in step with the player's private data, and routes button clicks to
 * other sets, purchases and analytics. Stats are drawn at initialization and redrawn in Update
 * whenever the private-data version changes. On focus, once the first tutorial is satisfied, a
 * banner ad is shown and profile, login-bonus or rate-app prompts may open; the banner is disposed
 * when focus leaves or the set is destroyed.
 */
using Code.Game.Networking;
using Core.Analytics;
using Firebase;
using IAP;
using System;
using Code.Plugins.MoPubPlugin;
using UnityEngine;
using MfUnity;

using UnityEngine.UI;
using MfUnity.Localization;
using MfUnity.Extensions;

#pragma warning disable 168,219
#pragma warning disable 1591

public class HomeSet : Set
{
    /// <summary>
    /// Colors are given as 0 to 255 channel values divided by 255 to fit Unity's 0 to 1 range.
    /// </summary>
    public static Color HowToPlayColor = new Color(149f / 255f, 195f / 255f, 81f / 255f);
    public static Color FacebookColor = new Color(255f / 255f, 117f / 255f, 87f / 255f);
    public static Color AboutColor = new Color(162f / 255f, 78f / 255f, 148f / 255f);
    public static Color LegalColor = new Color(27f / 255f, 156f / 255f, 169f / 255f);

    public RectTransform LogoAnchor;
    public RectTransform OwnedDeckAnchor;
    public RectTransform BuyDeckAnchor;
    public RectTransform[] InfoButtonAnchors;
    public Image ProfileImage;

    public Text CointsCountText;

    public GameObject RestorePurchaseButton;

    private DeckButton[] DeckButtons;
    /// <summary>
    /// Last private-data version drawn; Update compares against it so stats are rebuilt only after
    /// that data changes.
    /// </summary>
    private int PlayerPrivateVersion;

    public GameObject OnboardingTitleBorder;
    public GameObject OnboardingPlaySubtext;
    public GameObject OnboardingJoinAGame;

    public GameObject RemoveAdsObject;

    /// <summary>
    /// Banner currently shown, or null when none exists; ShowMoPubBanner and HideMoPubBanner keep
    /// it in that state.
    /// </summary>
    Banner MoPub;

    protected override void Initialize()
    {
        base.Initialize();

        GameObject logo = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "TitleLogo"));

        logo.transform.SetParent(LogoAnchor, false);
        logo.SetActive(true);

        // Each info button goes into the anchor at its index, so InfoButtonAnchors needs at least
        // four entries.
        CreateInfoButton(0, Loc.Get("home_ui__tutorial_button"), HowToPlayColor, OnHowToPlayClicked);
        CreateInfoButton(1, Loc.Get("home_ui__facebook_button"), FacebookColor, OnFacebookLikeClicked);
        CreateInfoButton(2, Loc.Get("home_ui__about_button"), AboutColor, OnAboutClicked);
        CreateInfoButton(3, Loc.Get("home_ui__legal_button"), LegalColor, OnLegalClicked);

        RefreshPlayerStats();

        RestorePurchaseButton.SetActive(false);
    }

    private void CreateInfoButton(int index, string text, Color color, Action<InfoButton> onClicked)
    {
        InfoButton infoButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "InfoButton")).GetComponent<InfoButton>();

        infoButton.transform.SetParent(InfoButtonAnchors[index], false);
        infoButton.SetInfo(text, color, onClicked);

        infoButton.gameObject.SetActive(true);
    }

    public override void OnSetFocus()
    {
        base.OnSetFocus();

        if (Player.Onboarding.IsFirstTutorialSatisfied())
        {
            ShowMoPubBanner();

            if (string.IsNullOrEmpty(Player.Profile.Name))
            {
                Manager.OpenSet<ProfileSet>();
            }

            // The login bonus takes precedence: the rate-app prompt is considered only when no
            // bonus can be collected.
            if (Player.PlayerPrivateInstance.CanCollectLoginBonus())
            {
                App.Inst.SetManager.OpenSet<LoginBonusSet>(set => set.ResetUI());
            }
            else if (Player.PlayerPrivateInstance.RateAppStats.ShouldShowRateApp())
            {
                App.Inst.SetManager.OpenSet<RateAppPopup>();
            }
        }

        // The profile picture refreshes on every focus, regardless of the tutorial check.
        ProfileImage.SetSprite(Player.Profile.GetProfilePictureSprite());
    }

    public override void OnSetFocusOut()
    {
        base.OnSetFocusOut();
        // Hiding the banner on focus loss and on destroy pairs with showing it on focus.
        HideMoPubBanner();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        HideMoPubBanner();
    }

    public override void Update()
    {
        base.Update();

        if (PlayerPrivateVersion != Player.PlayerPrivateInstance.Version)
        {
            RefreshPlayerStats();
            PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;
        }
    }

    private void RefreshPlayerStats()
    {
        PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;

        CointsCountText.text = Loc.Format(Player.PlayerPrivateInstance.Coins);

        // The array is sized from the deck count once, and each refresh rebinds and re-parents the
        // existing buttons, so unlocked decks move to the owned anchor.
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

            DeckButtons[i].transform.SetParent(deck.IsUnlocked ? OwnedDeckAnchor : BuyDeckAnchor, false);
            DeckButtons[i].gameObject.SetActive(true);
        }

        // The remove-ads entry hides once the player's RemoveAds flag is set.
        RemoveAdsObject.SetActive(!Player.PlayerPrivateInstance.RemoveAds);
    }

    //---------------------------------------------------------
    //
    // BUTTON CLICKS
    //
    //---------------------------------------------------------

    private void OnHowToPlayClicked(InfoButton button)
    {
        PsychAnalytics.TrackButtonTaps("HowToPlay");
        Manager.OpenSet<HowToPlaySet>();
    }

    private void OnFacebookLikeClicked(InfoButton button)
    {
        PsychAnalytics.TrackButtonTaps("OpenFacebook");
        Application.OpenURL("http://www.facebook.com/PsychApp");
    }

    private void OnAboutClicked(InfoButton button)
    {
        PsychAnalytics.TrackButtonTaps("AboutPsych");
        Manager.OpenSet<DeckPopup>(set =>
        {
            set.PlayInfoUIAnim(button);
            set.ShowContent<AboutPsych>();
        });
    }

    private void OnLegalClicked(InfoButton button)
    {
        PsychAnalytics.TrackButtonTaps("LegalJargon");
        Manager.OpenSet<DeckPopup>(set =>
        {
            set.PlayInfoUIAnim(button);
            set.ShowContent<LegalJargon>();
        });
    }

    public override void OnBackClicked()
    {
        // Quitting needs confirmation; App.Inst.Quit runs only from the popup's confirm action.
        Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("home_ui__quit_confirm"), App.Inst.Quit));
    }

    public void OnDeckClicked(DeckButton deckButton)
    {
        Manager.OpenSet<DeckPopup>(set =>
        {
            set.PlayDeckUIAnim(deckButton);
            OpenDeck openDeck = set.ShowContent<OpenDeck>();
            openDeck.SetDeck(deckButton.Deck);
            // The unlocked state is sent as bool text, "True" or "False".
            PsychAnalytics.TrackDeckSelected(deckButton.Deck.RowName, deckButton.Deck.IsUnlocked.ToString());
        });
    }

    public void OnProfileClicked()
    {
        Manager.OpenSet<ProfileSet>();
    }

    public void OnRestorePurchasesClicked()
    {
        IAPManager.RestoreCompletedTransactions();
    }

    public void OnJoinGameClicked()
    {
        PsychAnalytics.TrackTapJoinGame();
        // The join screen's input field is reset each time it opens.
        Manager.OpenSet<JoinGameSet>(set =>
        {
            set.ResetInputField();
        });
    }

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

                // After a successful purchase the banner is removed at once and stats are redrawn,
                // so the remove-ads entry re-reads the RemoveAds flag.
                HideMoPubBanner();
                RefreshPlayerStats();
            },
            (cancelled) =>
            {
                // Cancellation is ignored; only other failures are logged.
                if (!cancelled)
                {
                    Debug.LogError("remove ads iap error");
                }
            }
            );
    }

    public void OnContactCSClicked()
    {
        SupportEmail.ShowEmailClient("support@studio.example", Loc.Get("home_ui__cs_button"), string.Empty);
    }

    private void ShowMoPubBanner()
    {
        // The null check stops a second banner from being created on repeated focus; none is
        // shown once the ads are removed.
        if (MoPub == null && !Player.PlayerPrivateInstance.RemoveAds)
        {
            MoPub = new Banner(Game.Settings.Credentials.MoPubBanner320x50);
            MoPub.Show();
        }
    }

    private void HideMoPubBanner()
    {
        if (MoPub != null)
        {
            // The banner is hidden before disposal, and the field is cleared so the next focus can
            // create a fresh one.
            MoPub.Show(false);
            MoPub.Dispose();
            MoPub = null;
        }
    }
}
