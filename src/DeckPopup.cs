/*
 * Hosts one PopupContent at a time and plays an opening animation that starts from the on-screen
 * button that launched the popup. ShowContent swaps or reuses the content, and the content's
 * Initialize calls back into SetColors. The Play methods first place the source animation at the
 * launching button, then chain a show and a flip while a delayed loading popup covers the wait.
 * Back plays a close animation before closing; CloseImmediately skips it.
 */
using System;
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;

public class DeckPopup : Popup {
    public RectTransform ContentAnchor;
    public RectTransform ScreenSpaceTransform;
    public RectTransform SourceAnimTransform;
    public UIAnim CloseUIAnim;
    public UIAnim SourceAnimShow;
    public UIAnim SourceAnimSpin;
    public UIAnim SourceAnimFlip;
    public UIAnim SourceAnimFlipSpin;
    public Graphic[] MainColorGraphics;
    public Graphic[] OtherColorGraphics;

    [NonSerialized]
    public PopupContent PopupContent;

    /// <summary>
    /// Content of the same type is reused and re-initialized; content of another type is destroyed
    /// first. New content loads from UI/Popups/&lt;type name&gt;, so each prefab must carry its
    /// class's exact name.
    /// </summary>
    public T ShowContent<T>() where T : PopupContent {
        if (PopupContent && !(PopupContent is T)) {
            Destroy(PopupContent.gameObject);
            PopupContent = null;
        }

        if (PopupContent) {
            T content = (T)PopupContent;
            content.Initialize(this);
            return content;
        }

        T newContent = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "Popups", typeof(T).Name)).GetComponent<T>();
        PopupContent = newContent;
        newContent.Initialize(this);

        return newContent;
    }

    private void InitializeShowUIAnim(Transform source, UIAnim anim) {
        // Matches the screen's aspect at the current height. For example, height 1920 on a
        // 1080x2340 screen gives a width of about 886. All positions below use this rectangle's
        // units.
        ScreenSpaceTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ScreenSpaceTransform.rect.height * Screen.width / Screen.height);

        // The launcher's screen-pixel position is scaled into this rectangle by the same fractions
        // of screen width and height.
        Vector3 deckStart = Manager.Camera.WorldToScreenPoint(source.position);
        deckStart = new Vector3(
            ScreenSpaceTransform.rect.width * (deckStart.x / Screen.width),
            ScreenSpaceTransform.rect.height * (deckStart.y / Screen.height), 0);

        // Only items that move SourceAnimTransform are changed. They start at the launcher and end
        // horizontally centered, keeping the authored end height.
        for (int i = 0; i < anim.Item.Length; i++) {
            if (anim.Item[i].AnimGameObject == SourceAnimTransform.gameObject) {
                anim.Item[i].AnimStartPosition = deckStart;
                anim.Item[i].AnimEndPosition = new Vector3(ScreenSpaceTransform.rect.width * 0.5f, anim.Item[i].AnimEndPosition.y);
            }
        }
    }

    public void PlayDeckUIAnim(DeckButton source) {
        // The loading popup becomes visible only after 3 seconds and closes once the flip ends.
        LoadingPopup loadingPopup = LoadingPopup.Create(3f);
        InitializeShowUIAnim(source.transform, SourceAnimShow);

        SourceAnimShow.Animate(() => {
            PsychAudio.Inst.PlayOnce("DeckFlip");
            SourceAnimFlip.Animate(() => {
                loadingPopup.Close();
            });
        });
    }

    public void PlayInfoUIAnim(InfoButton source) {
        LoadingPopup loadingPopup = LoadingPopup.Create(3f);
        InitializeShowUIAnim(source.transform, SourceAnimSpin);

        SourceAnimSpin.Animate(() => {
            PsychAudio.Inst.PlayOnce("DeckFlip");
            SourceAnimFlipSpin.Animate(() => {
                loadingPopup.Close();
            });
        });
    }

    public void SetColors(Color main, Color other) {
        for (int i = 0; i < MainColorGraphics.Length; i++) {
            MainColorGraphics[i].color = main;
        }
        for (int i = 0; i < OtherColorGraphics.Length; i++) {
            OtherColorGraphics[i].color = other;
        }

        if (PopupContent.MainColorGraphics != null) {
            for (int i = 0; i < PopupContent.MainColorGraphics.Length; i++) {
                PopupContent.MainColorGraphics[i].color = main;
            }
        }

        if (PopupContent.OtherColorGraphics != null) {
            for (int i = 0; i < PopupContent.OtherColorGraphics.Length; i++) {
                PopupContent.OtherColorGraphics[i].color = other;
            }
        }
    }

    public void CloseImmediately() {
        CloseSet();
    }

    public override void OnBackClicked() {
        PsychAudio.Inst.PlayOnce("DeckFlipReverse");

        LoadingPopup loadingPopup = LoadingPopup.Create(3f);

        CloseUIAnim.Animate(() => {
            loadingPopup.Close();
            CloseSet();
        });
    }
}
