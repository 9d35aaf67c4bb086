using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using MfUnity.Localization;
using MfUnity.Extensions;
using Core.Analytics;


/// <summary>
/// Detail popup for one deck: shows its name, description and colours, and either a play button or
/// coin and real-money purchase options depending on whether the deck is unlocked.
/// </summary>
public class OpenDeck : PopupContent
{
    public GameObject CoinsPanel;
    public GameObject CostIcon;
    public Text PlayerCoinsText;

    public GameObject HCButton;
    public Text HCCostText;
    public Text TitleText;
    public Text BodyText;
    public Text PlayButtonText;
    public GameObject SaleBanner;

    /// <summary>
    /// Created lazily from the resource cache on first SetDeck and reused afterwards; it is
    /// parented under the popup's anim transform, so it is destroyed explicitly in OnDestroy.
    /// </summary>
    DeckButton DeckButton = null;
    DeckTemplate Deck = null;
    /// <summary>
    /// Last seen version of the private player data; a mismatch in Update means coins or unlocks
    /// changed and the purchase UI must be redrawn.
    /// </summary>
    int PlayerPrivateVersion;

    void OnDestroy()
    {
        if(this.DeckButton)
        {
            Destroy(this.DeckButton.gameObject);
        }
    }

    void Update()
    {
        // Once the running game's next-round deck equals this deck, the pick or purchase has taken
        // effect, so the popup closes and returns to the screen it came from.
        if(Player.GameInstance != null && Deck != null && Player.GameInstance.DeckNameForNextRound == this.Deck.RowName)
        {
            this.Popup.CloseImmediately();
            //if we're in the change deck set, go back
            //otherwise, open the existing host game set
            if(this.Popup.Manager.CurrentSet is ChangeDeckSet)
            {
                this.Popup.Manager.CurrentSet.OnBackClicked();
            }
            else
            {
                this.Popup.Manager.OpenSet<HostGameSet>();
            }                                          
        }
        else if(this.PlayerPrivateVersion != Player.PlayerPrivateInstance.Version)
        {            
            this.RefreshDeckState();
            this.PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;
        }
    }
    
    /// <summary>
    /// Must be called before the popup is shown; Update, RefreshDeckState and the click handlers
    /// all dereference Deck.
    /// </summary>
    public void SetDeck(DeckTemplate deck)
    {
        this.Deck = deck;

        if(!this.DeckButton)
        {
            this.DeckButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "DeckButton")).GetComponent<DeckButton>();
            this.DeckButton.transform.SetParent(Popup.SourceAnimTransform, false);
        }
        
        this.DeckButton.SetDeck(deck);
        this.DeckButton.gameObject.SetActive(true);
        this.UpdateDeckInfo();
    }    

    void UpdateDeckInfo()
    {
        //get the colors out
        Color mainC;
        // The parse result is ignored, so a colour string that fails to parse leaves the colour at
        // its default value.
        ColorUtil.TryParseHtmlColor(this.Deck.MainColor, out mainC);
        Color otherC;
        ColorUtil.TryParseHtmlColor(this.Deck.OtherColor, out otherC);

        this.Popup.SetColors(mainC, otherC); 

        this.TitleText.text = Deck.GetLocalizedName();
        this.BodyText.text = Deck.GetLocalizedDescription();

        //we don't show purchase information if the player has already unlocked the deck
        RefreshDeckState();
    }

    void RefreshDeckState()
    {
        // Stored here as well as in Update so the first Update after SetDeck does not refresh a
        // second time.
        this.PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;
        if (this.Deck.IsUnlocked)
        {
            this.PlayButtonText.text = Loc.Get("play");
        }
        else
        {
            // For a locked deck the play button doubles as the coin purchase button and shows the
            // coin cost.
            this.PlayButtonText.text = Loc.Format(this.Deck.Cost);
            //price of deck in HC            
            this.HCCostText.text = IAPManager.GetPurchasePrice(GameData.IapData.GetProductIdFromDeck(this.Deck));
        }  

        this.HCButton.SetActive(!this.Deck.IsUnlocked);
        this.CoinsPanel.SetActive(!this.Deck.IsUnlocked);
        this.CostIcon.SetActive(!this.Deck.IsUnlocked);
        this.PlayerCoinsText.text = Loc.Format(Player.PlayerPrivateInstance.Coins);
        this.SaleBanner.SetActive(this.Deck.IsOnFreeSale());
    }

    /// <summary>
    /// With no current game a new public game is hosted on this deck; otherwise the existing game
    /// switches deck for the next round.
    /// </summary>
    void CreateOrChangeGame()
    {
        if (Player.GameInstance == null)
        {
            // AskNorsavan is enabled only if the deck supports it and the player has turned it on
            // for this deck, stored per deck in PlayerPrefs as 1.
            bool askNorsavan = this.Deck.AskNorsavan 
                && PlayerPrefs.GetInt("AskNorsavanOn-" + this.Deck.RowName ) == 1;

            GameInstance.CreatePublicGame(this.Deck.RowName, askNorsavan);

            PsychAnalytics.TrackTapHostGame(this.Deck.RowName, this.Deck.IsUnlocked.ToString());
        }
        else
        {
            var prevAskNorsavan = Player.GameInstance.AskEllenOnForNextRound;
            //show warning & do nothing if ask Norsavan is on but player selected a pack w/o it, and there are fewer than the minimum players in the game
            if (prevAskNorsavan == true
                && this.Deck.AskNorsavan == false
                && Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count < GameData.GamePropertyData.MinPlayersPerGame)
            {
                this.Popup.Manager.OpenSet<WarningPopup>(set => set.Ok(Loc.Get("popup_ui__deck_change_small_game_warning")));
                return;
            }

            // Read before ChangeDeck so the analytics event can report the deck being replaced.
            var prevDeckName = Player.GameInstance.DeckTemplateForNextRound.RowName;
           
            // AskNorsavan stays on only when it was already on and the new deck supports it;
            // switching to a deck without it turns it off.
            Player.GameInstance.ChangeDeck(this.Deck.RowName, this.Deck.AskNorsavan && prevAskNorsavan);

            PsychAnalytics.TrackDeckSwitched(
                Player.GameInstance.DeckTemplateForNextRound.RowName,
                this.Deck.RowName,
                Player.GameInstance.HostId,
                Player.GameInstance.StartTime.ToString(),
                Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(),
                Player.GameInstance.MaxRounds.ToString(),
                Player.GameInstance.CurrentRoundNumber.ToString(),
                Player.GameInstance.AskEllenOnForNextRound.ToString(),
                prevDeckName             
                );
        }
    }

    public void OnPlayClicked()
    {
        if(this.Deck.IsUnlocked)
        {
            this.CreateOrChangeGame();
            PsychAudio.Inst.PlayOnce("ShortcutsDown");
        }
        else
        {            
            Player.PlayerPrivateInstance.BuyDeckWithCoins(this.Deck);
        }
    }
   
    public void OnPurchaseClicked()
    {   
        //if unlocked, jump into game
        //otherwise, go to purchase window
        if (this.Deck.IsUnlocked)
        {
            this.CreateOrChangeGame();

            PsychAnalytics.TrackTapHostGame(this.Deck.RowName, this.Deck.IsUnlocked.ToString());
            
            PsychAudio.Inst.PlayOnce("ShortcutsDown");
        }
        else
        {            
            Player.PlayerPrivateInstance.BuyDeckWithCash(this.Deck);
        }
    }
}
