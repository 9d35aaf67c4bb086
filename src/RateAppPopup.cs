/*
 * Star taps set a rating; Send routes four or five stars to the store page and lower ones to a
 * support email, tracks it and marks the player as having rated. Update watches the player's
 * rate-app stats and closes the popup with its close anim once they say it should no longer show.
 */
using UnityEngine;
using System;

using MfUnity.Localization;
using MfUnity.UI.UIAnim;

using Code.Game.Networking;
using Core.Analytics;

/// <summary>
/// Prompts for and records platform-specific star ratings.
/// </summary>
public class RateAppPopup : Popup
{
	public UIAnim CloseUIAnim;
	public GameObject[] StarFill;

	/// <summary>
	/// -1 means no star chosen, so no star is lit, and Send in that state takes the support-email
	/// path.
	/// </summary>
	private int Rating = -1;

	private int RateAppStatsVersion = -1;

	protected override void Initialize ()
	{
		base.Initialize ();
		this.Rating = -1;
	}

	public override void Update ()
	{
		base.Update ();
		// Comparing against the cached version limits the check to frames where the stats changed.
		if (this.RateAppStatsVersion != Player.PlayerPrivateInstance.RateAppStats.Version)
		{
			this.RateAppStatsVersion = Player.PlayerPrivateInstance.RateAppStats.Version;
			if (!Player.PlayerPrivateInstance.RateAppStats.ShouldShowRateApp() && !this.CloseUIAnim.IsPlaying)
			{
				var loadingPopup = LoadingPopup.Create(1.0f);
				this.CloseUIAnim.Animate( () =>
				{
					loadingPopup.Close();
					this.CloseSet();
				});
			}
		}
	}

	public override void OnSetFocus ()
	{
		base.OnSetFocus ();
		this.UpdateStarFill();
	}

	public void OnRatingClicked (int rating)
	{
		this.Rating = rating;
		this.UpdateStarFill();
	}

	public void OnSendClicked ()
	{
		if (this.Rating >= 4)
		{
			Application.OpenURL(GameData.GamePropertyData.AppStoreUrl);
			PsychAnalytics.TrackRateThisApp(Rating.ToString(), "App Store");
		}
		else
		{
			SupportEmail.ShowEmailClient("support@studio.example", Loc.Get("popup_ui__low_rating"), string.Empty);
			PsychAnalytics.TrackRateThisApp(Rating.ToString(), "CS");
		}

		Player.PlayerPrivateInstance.RateAppStats.SetDidRateApp();
	}

	void UpdateStarFill ()
	{
		for (int i = 0; i < this.StarFill.Length; i++)
		{
			// Star i is lit when Rating exceeds i: a rating of 3 lights stars 0, 1 and 2.
			this.StarFill[i].SetActive(this.Rating > i);
		}
	}

	public override void OnBackClicked()
	{
		// The guard stops a second back press from recording another dismissal and starting
		// another close.
		if (!this.CloseUIAnim.IsPlaying)
		{
			Player.PlayerPrivateInstance.RateAppStats.SetLastPopupDismissedTime();

			var loadingPopup = LoadingPopup.Create(1.0f);
			this.CloseUIAnim.Animate( () =>
			{
				loadingPopup.Close();
				this.CloseSet();
			});
		}
	}
}
