/*
 * Presents the login bonus and collects either the normal bonus or, after a rewarded video, the
 * video bonus. OnSetFocus and Update keep the texts in step with the player's private data
 * version. Once nothing is left to collect, RefreshBonus plays the close animation and closes the
 * set. The watch flow sets WatchedVideo, then shows the video if it is loaded or else waits behind
 * a loading popup for the load callback. It collects when playback ends.
 */
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.UI.Set;
using MfUnity.UI.UIAnim;
using System;
using UnityEngine;
using UnityEngine.UI;
using Loot = Game.Services.Data.Loot;

public class LoginBonusSet : Set {
    public UIAnim CloseUIAnim;
    public Text BonusText;
    public Text CoinInventoryText;
    public Text CoinText;
    public GameObject WatchVideoButton;

    /// <summary>
    /// Prevents collecting twice; ResetUI clears it along with WatchedVideo.
    /// </summary>
    private bool IsCollected;
    private LoadingPopup LoadingPopup;
    private Code.Plugins.MoPubPlugin.RewardVideo MoPub;
    private int PlayerPrivateVersion;
    private bool WatchedVideo;

    public override void OnBackClicked() {
        // intentionally empty... cannot escape this
    }

    public void OnCollectClicked() {
        if (IsCollected) {
            return;
        }
        IsCollected = true;

        // WatchedVideo picks which bonus is claimed. After a video, it holds whether playback was
        // completed.
        if (WatchedVideo) {
            Player.PlayerPrivateInstance.CollectVideoLoginBonus();
        }
        else {
            Player.PlayerPrivateInstance.CollectNormalLoginBonus();
        }
    }

    public override void OnDestroy() {
        base.OnDestroy();
        MoPub.Dispose();
    }

    public override void OnSetFocus() {
        base.OnSetFocus();

        RefreshBonus();
    }

    public void OnWatchAdClicked() {
        if (!MoPub.CanPlayVideo) {
            return;
        }

        WatchedVideo = true;

        if (MoPub.VideoLoaded) {
            ShowMoPub();
        }
        else {
            // HandleMoPubVideoLoaded closes this popup when the load result arrives.
            LoadingPopup = global::LoadingPopup.Create(0.1f);
        }
    }

    public void ResetUI() {
        IsCollected = false;
        WatchedVideo = false;
    }

    public override void Update() {
        base.Update();
        // Refreshes only while this set is on top and the player data has changed since the last
        // RefreshBonus.
        if (Manager.CurrentSet == this && PlayerPrivateVersion != Player.PlayerPrivateInstance.Version) {
            RefreshBonus();
            PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;
        }
    }

    protected override void Initialize() {
        base.Initialize();

        MoPub = new Code.Plugins.MoPubPlugin.RewardVideo(Game.Settings.Credentials.MoPubRewardVideo, HandleMoPubVideoLoaded);
    }

    private void HandleMoPubVideoLoaded(bool is_loaded) {
        if (WatchedVideo) {
            if (LoadingPopup != null) {
                LoadingPopup.Close();
            }

            if (is_loaded) {
                ShowMoPub();
            }
            else {
                // A failed load drops the video choice, so the normal amount and the watch button
                // return.
                WatchedVideo = false;
                Manager.OpenSet<WarningPopup>(@set => @set.Ok(Loc.Get("Failed to load video.")));
                RefreshBonus();
            }
        }

        else if (MoPub != null) {
            RefreshBonus();
        }
    }

    private void RefreshBonus() {
        PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;

        Loot loot = WatchedVideo ? GameData.GamePropertyData.GetVideoLoginBonusLoot() : GameData.GamePropertyData.GetNormalLoginBonusLoot();

        CoinText.text = Loc.Get("login_bonus_ui__collect", Loc.Format(loot.Amount));
        BonusText.text = Loc.Get("login_bonus_ui__watch_ad");
        CoinInventoryText.text = Loc.Format(Player.PlayerPrivateInstance.Coins);

        WatchVideoButton.SetActive(!WatchedVideo && MoPub.CanPlayVideo);

        // The IsPlaying check stops repeated refreshes from starting the close animation twice.
        if (!Player.PlayerPrivateInstance.CanCollectLoginBonus() && !CloseUIAnim.IsPlaying) {
            LoadingPopup loadingPopup = global::LoadingPopup.Create(1f);

            CloseUIAnim.Animate(() => {
                loadingPopup.Close();
                CloseSet();
            });
        }
    }

    private void ShowMoPub() {
        MoPub.Show(did_watch => {
            WatchedVideo = did_watch;
            OnCollectClicked();
        });
    }
}
