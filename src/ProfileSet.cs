/*
 * Shows and edits the player's profile: picture, psych face, name and coin count. Update compares
 * PlayerPrivateInstance.Version each frame and redraws when it changes. Name edits are checked
 * when editing ends and sent through Profile.SetName, whose success callback redraws and reports
 * the change. Leaving the set is refused while the stored name is empty.
 */
using MfUnity.Localization;
using MfUnity.ThirdParty.Fabric;
using MfUnity.UI;
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;

public class ProfileSet : Set
{
	public const int kMaxNameLength = 12;
	public const float kProfileIconSize = 184f;
	
	public UIAnim CloseUIAnim;
	public Image Image;
	public Image PsychImage;
	public Text PsychedText;
	public Text CoinsText;
	public InputField InputField;
	
	/// <summary>
	/// Starts at 0, so the first Update redraws unless the version is 0.
	/// </summary>
	private int PlayerPrivateVersion;
	
	public override void Update()
	{
		base.Update();
		
		// Update the info if the version is different
		if (PlayerPrivateVersion != Player.PlayerPrivateInstance.Version)
		{
			RefreshPlayerInfo();
			PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;
		}
	}

	private void RefreshPlayerInfo()
	{
		PlayerPrivateVersion = Player.PlayerPrivateInstance.Version;
		
		// Update the info on the set
		Image.SetSprite(Player.Profile.GetProfilePictureSprite());
		PsychImage.SetSprite(Player.Profile.GetPsychFaceSprite());
		// A null name leaves the field's current text in place; the psych caption is blanked
		// instead.
		if (Player.Profile.Name != null)
		{
			InputField.text = Player.Profile.Name;
		}
		PsychedText.text = (Player.Profile.Name != null ? Loc.Get("score_ui__player_psych", Player.Profile.Name) : string.Empty);
		CoinsText.text = Loc.Format(Player.PlayerPrivateInstance.Coins);
	}
	
	public void OnNameValueChanged()
	{
		return;
	}
	
	public void OnNameEndEdit()
	{
		// An empty name, or one longer than kMaxNameLength (12), only shows a warning; nothing is
		// saved and the field keeps the rejected text.
		if (string.IsNullOrEmpty(InputField.text))
		{
			Manager.OpenSet<WarningPopup>((@set) =>
			{
				@set.Ok(Loc.Get("profile_ui__invalid_name_error"));
			});
			return;
		}
		else if (InputField.text.Length > kMaxNameLength)
		{
			Manager.OpenSet<WarningPopup>((@set) =>
			{
				@set.Ok(Loc.Get("profile_ui__name_too_long_error", kMaxNameLength));
			});
			return;
		}
		
		// Only a changed name is sent. On success the set redraws, the change goes to analytics
		// with both new and old names, and crash reporting gets the new user name; a failure shows
		// a general error.
		if (Player.Profile.Name != InputField.text)
		{
			string new_name = InputField.text;
			string old_name = Player.Profile.Name;
			Player.Profile.SetName(new_name, () =>
			{
				RefreshPlayerInfo();
				Core.Analytics.PsychAnalytics.TrackChangeName(new_name, old_name);
				MfCrashlyticsGlue.setUserName(new_name);
			},
			(err) =>
			{
				OnNameEndEditError();
			});
		}
	}

	private void OnNameEndEditError()
	{
		Manager.OpenSet<WarningPopup>((@set) =>
		{
			@set.Ok(Loc.Get("general_error"));
		});
	}

	public void OnIconClicked()
	{
		Manager.OpenSet<PhotoOptionsPopup>((@set) =>
		{
			@set.Initialize(Player.Profile.SetProfilePicture, null, true, kProfileIconSize);
		});
	}
	
	public void OnAddYourFaceClicked()
	{
		Manager.OpenSet<YourPsychFaceSet>();
	}
	
	public void OnStatsClicked()
	{
		Manager.OpenSet<PlayerStatsSet>();
	}
	
	public override void OnBackClicked()
	{
		// Checks the stored profile name, not the field text, so a name has to be saved
		// successfully before the set can close.
		if (string.IsNullOrEmpty(Player.Profile.Name))
		{
			Manager.OpenSet<WarningPopup>((@set) =>
			{
				@set.Ok(Loc.Get("profile_ui__invalid_name_error"));
			});
		}
		else
		{
			LoadingPopup lp = LoadingPopup.Create(1f);
			CloseUIAnim.Animate(() =>
			{
				lp.Close();
				CloseSet();
			});
		}
	}
}
