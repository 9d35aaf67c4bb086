/*
 * Shows one player row: picture and name tracked through the profile's version, the score, total
 * and sum, a ready ring, and a delete slider. A click resets the slider to off and passes the
 * profile to the callback given to Initialize.
 */
using MfUnity.Extensions;
using MfUnity.UI.Set;
using MfUnity.UI.UIAnim;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerItem : MonoBehaviour {
    public GameObject ReadyPanel;
    public Image Image;
    public Text NameText;
    public Text ScoreText;
    public Text TotalText;
    public Text SumText;
    public UIAnim UIAnim;
    public HiddenPanel DeleteButton;

    private PlayerProfileInstance Profile;
    private Action<PlayerProfileInstance> OnClickedAction;
    private Material ImageMaterial;

    /// <summary>
    /// Update compares this with Profile.Version every frame and redraws the picture and name on
    /// any change. SetPlayer must run first, because Update reads Profile.
    /// </summary>
    private int CurrentProfileVerion = -1;

    Color ReadyColor = new Color(0.243f, 0.486f, 0.761f);
    Color UnreadyColor = new Color(0.6f, 0.6f, 0.6f);


    public void Initialize(Transform anchor, Action<PlayerProfileInstance> onClick = null) {
        transform.SetParent(anchor, false);
        OnClickedAction = onClick;
    }

    public void Update() {
        if (CurrentProfileVerion != Profile.Version) {
            UpdateProfileUI();
        }
    }

    private void UpdateProfileUI() {

        CurrentProfileVerion = Profile.Version;

        Image.SetSprite(Profile.GetProfilePictureSprite());

        NameText.text = Profile.Name;
    }


    public void SetPlayer(PlayerProfileInstance player) {
        Profile = player;

        UpdateProfileUI();
    }

    /// <summary>
    /// With score 120 and total 500, the texts read "+120", "500" and "620". Each text is optional.
    /// </summary>
    public void SetScore(long score, long total) {
        if (ScoreText) {
            ScoreText.text = "+" + MfUnity.Localization.Loc.Format(score);
        }
        if (TotalText) {
            TotalText.text = MfUnity.Localization.Loc.Format(total);
        }
        if (SumText) {
            SumText.text = MfUnity.Localization.Loc.Format(total + score);
        }
    }

    public void SetReady(bool isReady) {
        if (ReadyPanel != null) {
            ReadyPanel.SetActive(isReady);
        }

        // The row's own material, made on the first call, lets the ring color be set per row
        // instead of on the shared asset.
        if (ImageMaterial == null) {
            ImageMaterial = new Material(ResourceCache.Inst.LoadShaderMaterial("ProfileIconCircle", false));
        }
        Image.material = ImageMaterial;
        // Ready rows get a blue ring; other rows get a gray one.
        Image.material.SetColor(ResourceCache.ShaderPropertyCircleColor, isReady ? ReadyColor : UnreadyColor);
    }

    public void OnClicked() {
        if (DeleteButton) {
            // Initialize with its default argument snaps the slider back to the off position.
            DeleteButton.Initialize();
        }
        OnClickedAction.SafeInvoke(Profile);
    }
}
