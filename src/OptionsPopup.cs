/*
 * Runs the in-game options menu: a main options panel, plus a control panel that slides in to show
 * either the sound toggles or the host's remove-player list. Each time the popup gains focus it
 * refreshes the sound toggles, the player list, the formatted game code and which host-only or
 * non-host buttons are visible. Back either returns from a sub panel to the main panel or plays
 * the close animation and closes the set. Ending, leaving and kicking all go through a
 * WarningPopup confirmation, whose callback sends analytics before it changes the game instance.
 */
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Core.Analytics;

public class OptionsPopup : Popup
{
    public UIAnim CloseUIAnim;
    public UIAnim ShowSubPanelUIAnim;
    public UIAnim HideSubPanelUIAnim;

    public GameObject OptionsPanel;
    public GameObject ControlPanel;
    public GameObject SoundPanel;
    public GameObject RemovePanel;

    public GameObject SkipRoundButton;
    public GameObject RemovePlayerButton;
    public GameObject EndGameButton;
    public GameObject LeaveGameButton;

    public RectTransform MusicAnchor;
    public RectTransform SoundFxAnchor;
    public RectTransform PlayerAnchor;

    public Text MusicText;
    public Text SoundText;
    public Text CodeText;

    /// <summary>
    /// Holds the panel last requested through ShowContent; OnBackClicked compares it with
    /// OptionsPanel to decide between stepping back and closing.
    /// </summary>
    GameObject ShownContent;

    /// <summary>
    /// Both slide buttons are created on the first sound refresh and reused afterwards.
    /// </summary>
    SlideButton MusicButton;
    SlideButton SoundButton;
    /// <summary>
    /// Pool of player rows, grown on demand and reused across refreshes; surplus rows are
    /// deactivated, not destroyed.
    /// </summary>
    List<PlayerItem> PlayerItems = new List<PlayerItem>();

    protected override void Initialize()
    {
        base.Initialize();
        // If the control panel is already hidden, this only records OptionsPanel as shown and
        // plays no animation.
        this.ShowContent(this.OptionsPanel);
    }

    public override void OnSetFocus()
    {
        base.OnSetFocus();

        // Refreshing on every focus keeps the menu current after returning from a WarningPopup,
        // for example once a player has been kicked.
        this.RefreshContent();
    }

    public override void Update()
    {
        base.Update();
        //Lets close if Game has ended!        
        if ((Player.GameInstance != null) && Player.GameInstance.CheckGameEnded(Player.GameInstance.GetPlayerState()))
        {            
            // Checked every frame, so the menu closes on its own as soon as the game instance
            // reports the game has ended.
            CloseSet();
        }       
    }

    void RefreshContent()
    {
        this.RefreshSoundPanel();
        this.RefreshPlayers();

        this.CodeText.text = this.GetFormattedCode();

        // Skip is offered only to the host and only while a round is in progress. Remove and end
        // are host-only, and leave is shown only to non-hosts.
        this.SkipRoundButton.SetActive(Player.GameInstance.HostId == Player.PlayerID && Player.GameInstance.GameState == GameStates.RoundInProgress);
        this.RemovePlayerButton.SetActive(Player.GameInstance.HostId == Player.PlayerID);
        this.EndGameButton.SetActive(Player.GameInstance.HostId == Player.PlayerID);
        this.LeaveGameButton.SetActive(Player.GameInstance.HostId != Player.PlayerID);
    }

    string GetFormattedCode()
    {
        // Splits the key after its fourth character, so "ABCD1234" is shown as "ABCD 1234". The
        // key needs at least four characters, or Insert throws.
        return Player.GameInstance.GameKey.Insert(4, " ");
    }

    void RefreshSoundPanel()
    {
        // Any volume above zero counts as on; the toggle handlers set it to exactly 1 or 0.
        var soundIsOn = PsychAudio.Inst.BackGroundVolume > 0;
        var soundFxIsOn = PsychAudio.Inst.SFXVolume > 0;

        if(!this.MusicButton)
        {            
            // Initialize parents the button under its anchor and wires the toggle callback, so
            // this happens only once per button.
            this.MusicButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "SlideButton")).GetComponent<SlideButton>();
            this.MusicButton.Initialize(this.MusicAnchor, this.OnMusicClicked);
            this.MusicButton.gameObject.SetActive(true);
        }

        this.MusicButton.SetState(soundIsOn);
        this.MusicText.text = soundIsOn ? Loc.Get("on") : Loc.Get("off");

        if (!this.SoundButton)
        {
            this.SoundButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "SlideButton")).GetComponent<SlideButton>();
            this.SoundButton.Initialize(this.SoundFxAnchor, this.OnSoundClicked);
            this.SoundButton.gameObject.SetActive(true);
        }

        this.SoundButton.SetState(soundFxIsOn);
        this.SoundText.text = soundFxIsOn ? Loc.Get("on") : Loc.Get("off");
    }

    void RefreshPlayers()
    {
        var players = Player.GameInstance.GetPlayerByState(PlayerGameStates.Active);
        int i = 0;

        foreach(var player in players)
        {
            // Row i is reused when the pool has one; a null result means the pool is too short and
            // a new row is created and added.
            var playerItem = this.PlayerItems.GetOrDefault(i++);

            if(playerItem == null)
            {
                playerItem = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "PlayerRemoveItem")).GetComponent<PlayerItem>();
                playerItem.Initialize(this.PlayerAnchor, this.OnRemovePlayerClicked);
                this.PlayerItems.Add(playerItem);
            }

            playerItem.SetPlayer(player);
            playerItem.gameObject.SetActive(true);
        }

        // Starts at the active-player count. With 5 pooled rows and 3 active players, rows 3 and 4
        // are hidden.
        for(; i < this.PlayerItems.Count; ++i)
        {
            this.PlayerItems[i].gameObject.SetActive(false);
        }
     }

    void ShowContent(GameObject target)
    {        
        // Returning to the main panel only animates when the control panel is visible. A running
        // show animation is ended first, and the control panel is deactivated only after the hide
        // animation completes.
        if(this.OptionsPanel == target && this.ControlPanel.activeSelf)
        {
            if(this.ShowSubPanelUIAnim.IsPlaying)
            {
                this.ShowSubPanelUIAnim.OnAnimateEnd(true, true);
            }

            this.HideSubPanelUIAnim.Animate(() =>
            {
                this.ControlPanel.SetActive(false);
            });
        }
        else if(this.OptionsPanel != target && !this.ControlPanel.activeSelf)
        {
            // A sub panel is opened only from a hidden control panel. A request made while the
            // control panel is already showing toggles no panels and only updates ShownContent.
            if(this.HideSubPanelUIAnim.IsPlaying)
            {
                this.HideSubPanelUIAnim.OnAnimateEnd(true, true);
            }

            this.ControlPanel.SetActive(true);
            this.SoundPanel.SetActive(this.SoundPanel == target);
            this.RemovePanel.SetActive(this.RemovePanel == target);

            this.ShowSubPanelUIAnim.Animate();
        }

        // Recorded even when neither branch ran, so Back then behaves according to the most recent
        // request.
        this.ShownContent = target;
    }

    #region On Clicked

    public override void OnBackClicked()
    {
        // From a sub panel, Back returns to the main panel. From the main panel, a loading popup
        // covers the close animation, and both are closed in the completion callback.
        if(this.ShownContent != this.OptionsPanel)
        {
            this.ShowContent(this.OptionsPanel);
        }
        else
        {
            var loading = LoadingPopup.Create();
            this.CloseUIAnim.Animate(() =>
            {
                loading.Close();
                this.CloseSet();
            });
        }
    }

    public void OnSoundOptionClicked()
    {
        this.ShowContent(this.SoundPanel);
    }

    public void OnRemoveOptionClicked()
    {
        this.ShowContent(this.RemovePanel);
    }

    public void OnEndGameClicked()
    {
        // Host-only guard; OnLeaveGameClicked also routes a host here.
        if (Player.GameInstance.HostId != Player.PlayerID) return;
       
        this.Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("popup_ui__game_end_query"),()=>
        {
            // Closes the menu first, then reads the game state for analytics before EndGame
            // changes it.
            CloseSet();

    PsychAnalytics.TrackGameCancelled(
    Player.GameInstance.DeckTemplateForNextRound.RowName,
    Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(),
    Player.GameInstance.HostId,
    Player.GameInstance.StartTime.ToString(),
    Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(),
    Player.GameInstance.MaxRounds.ToString(),
    Player.GameInstance.CurrentRoundNumber.ToString()
    );

    Player.GameInstance.EndGame();
}));
    }

    public void OnSoundClicked(bool isOn)
    {
        // The slide button passes its new state in; the refresh then rereads the volume so the
        // label matches it.
        PsychAudio.Inst.SFXVolume = isOn ? 1 : 0;
        this.RefreshSoundPanel();
    }

    public void OnMusicClicked(bool isOn)
    {
        PsychAudio.Inst.BackGroundVolume = isOn ? 1 : 0;
        this.RefreshSoundPanel();
    }

    public void OnRemovePlayerClicked(PlayerProfileInstance player)
    {
        if (Player.GameInstance.HostId != Player.PlayerID) return;
        
        //if player sends self to kick, or if there are exactly minimum players in the game, cancels this game
        if (player.PlayerId == Player.PlayerID || Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count == Player.GameInstance.GetMinimumPlayers() )
        {
            // Self-removal, or removal when the active count equals the minimum, ends the whole
            // game. With a minimum of 3 and 3 active players, the kick would leave only 2.
            this.Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("popup_ui__remove_player_warning"), () =>
            {
                CloseSet();
                // The analytic is sent before EndGame, so the reported counts reflect the game
                // before it ends.
                this.TriggerKickPlayerAnalytic(player.PlayerId);

                Player.GameInstance.EndGame();
            }));
        }
        else //is a generic person being kicked, just ask for kick confirm
        {
            // A plain kick leaves the menu open. The analytic runs before KickPlayer, so its
            // active count still includes the player being removed.
            this.Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("popup_ui__kick_player_confirm", player.Name), () =>
            {                
                this.TriggerKickPlayerAnalytic(player.PlayerId);
                Player.GameInstance.KickPlayer(player.PlayerId);
            }));
        }
    }

    public void TriggerKickPlayerAnalytic(string playerId)
    {
         // Reads the game instance when it is called, so callers must call it before changing the
         // game.
         PsychAnalytics.TrackPlayerGetsKicked(
                        Player.GameInstance.DeckTemplateForNextRound.RowName,
                        Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(),
                        Player.GameInstance.HostId,
                        Player.GameInstance.StartTime.ToString(),
                        Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(),
                        Player.GameInstance.MaxRounds.ToString(),
                        Player.GameInstance.CurrentRoundNumber.ToString(),
                        Player.GameInstance.AskEllenOnForNextRound.ToString(),
                        playerId
                        );
    }

    public void OnLeaveGameClicked()
    {
        //if hosting, leaving game is same as ending game
        if(Player.GameInstance.HostId == Player.PlayerID)
        {
            // A host who leaves gets the end-game confirmation instead of the leave flow.
            this.OnEndGameClicked();
            return;
        }

        this.Manager.OpenSet<WarningPopup>(set => set.Confirm(Loc.Get("popup_ui__leave_game_confirm"), ()=>
        {
            // The menu closes first; the analytics capture the current game state, and only then
            // does LeaveGame run.
            CloseSet();
                               
            PsychAnalytics.TrackPlayerLeavesGame(
            Player.GameInstance.DeckTemplateForNextRound.RowName,
            Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(),
        Player.GameInstance.HostId,
            Player.GameInstance.StartTime.ToString(),
            Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(),
            Player.GameInstance.MaxRounds.ToString(),
            Player.GameInstance.CurrentRoundNumber.ToString(),
            Player.GameInstance.AskEllenOnForNextRound.ToString()
        );

            Player.GameInstance.LeaveGame();
        }));
    }

    public void OnSkipQuestionClicked()
    {
        // Repeats the host check at click time. The skip also needs RoundInProgress, matching when
        // the button is shown, and the menu closes before SkipRound.
        if (Player.GameInstance == null || Player.GameInstance.HostId != Player.PlayerID) return;

        if (Player.GameInstance.GameState == GameStates.RoundInProgress)
        {
            this.CloseSet();
            Player.GameInstance.SkipRound();
        }
    }

    #endregion
}
