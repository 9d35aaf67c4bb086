/*
 * Shows the local player the outcome of the answer they picked in the round just ended, then hands
 * off to ScoreSet. ShowYourResults chooses one of three panels from the selection's AnswerType and
 * plays a matching sound through ShowContent. When a player's profile is needed, its ID goes into
 * WaitForPlayerVersion, and Update keeps polling until no listed profile has HasTempData.
 * RefreshPlayerInfo then fills in that profile's name and psych face.
 */
using System.Collections.Generic;
using Core.Diagnostics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoundEndSet : Set
{
	public GameObject CorrectPanel;

	public GameObject PsychedPanel;

	public GameObject PsychedWithImagePanel;

	public Image PsychedImage;

	public Text PsychedText;

	public Text PsychedLogoText;

	/// <summary>
	/// Non-null while results are waiting on profile data; the keys are the player IDs that Update
	/// checks.
	/// </summary>
	private Dictionary<string, int> WaitForPlayerVersion;

	private Material PsychedMaterial;

	public override void Update()
	{
		base.Update();
		if (Player.GameInstance == null)
		{
			GameInstance.ReturnToHomeSet(MfUnity.Localization.Loc.Get("popup_ui__game_ended"));
			return;
		}
		if (WaitForPlayerVersion != null)
		{
			bool allPlayersLoaded = true;
			foreach (KeyValuePair<string, int> current in WaitForPlayerVersion)
			{
				PlayerProfileInstance playerProfile = Player.GameInstance.GetPlayerProfile(current.Key);
				// A listed profile that cannot be found does not block; only a found profile that
				// still has temp data keeps the wait going.
				if (playerProfile != null && playerProfile.HasTempData)
				{
					allPlayersLoaded = false;
					break;
				}
			}
			if (allPlayersLoaded)
			{
				RefreshPlayerInfo();
				WaitForPlayerVersion = null;
			}
		}
	}

	public void ShowYourResults()
	{
		if (Player.GameInstance == null)
		{
			GameInstance.ReturnToHomeSet(MfUnity.Localization.Loc.Get("popup_ui__game_ended"));
			return;
		}
		// When the game has ended, the instance is frozen once before its round data is read.
		if (Player.GameInstance.GameState == GameStates.GameEnded && !Player.GameInstance.IsFrozen)
		{
			Player.GameInstance.FreezeObject();
		}
		PlayerSelectedOptionInstance selectedOption = Player.GameInstance.GameRound.PlayerSelectedOptionsList.GetOrDefault(Player.PlayerID);
		PlayerProfileInstance selectedPlayerForRound = Player.GameInstance.GameRound.GetSelectedPlayerForRound();
		// With no selection, or when the local player is the round's subject, there is nothing to
		// reveal, so it goes straight to the scores.
		if (selectedOption == null || (selectedPlayerForRound != null && Player.PlayerID == selectedPlayerForRound.PlayerId))
		{
			OnContinueClicked();
			return;
		}
		Handheld.Vibrate();
		WaitForPlayerVersion = new Dictionary<string, int>();
		// The set's own material, built on the first call, is shared by both psyched texts.
		if (PsychedMaterial == null)
		{
			PsychedMaterial = new Material(ResourceCache.Inst.LoadShaderMaterial("UI-PsychFont-Outline-Shadow"));
		}
		PsychedMaterial.SetColor(ResourceCache.ShaderPropertyOutlineColor, new Color(1f, 0.439f, 0.31f));
		PsychedLogoText.material = PsychedMaterial;
		PsychedText.material = PsychedMaterial;
		switch (selectedOption.AnswerType)
		{
		case AnswerTypes.CorrectAnswer:
			ShowContent(CorrectPanel);
			break;
		case AnswerTypes.OtherPlayer:
			// Picking the answer keyed to the round's subject player counts as correct.
			if (selectedPlayerForRound != null && selectedOption.AnswerKey == selectedPlayerForRound.PlayerId)
			{
				ShowContent(CorrectPanel);
				break;
			}
			PlayerProfileInstance psycherProfile = Player.GameInstance.GetPlayerProfile(selectedOption.AnswerKey);
			WaitForPlayerVersion = new Dictionary<string, int>();
			WaitForPlayerVersion[psycherProfile.PlayerId] = psycherProfile.Version;
			RefreshPlayerInfo();
			// The image panel is used only when the psycher has a psych face picture.
			ShowContent(!string.IsNullOrEmpty(psycherProfile.PsychFacePicture) ? PsychedWithImagePanel : PsychedPanel);
			break;
		case AnswerTypes.Norsavan:
		{
			PlayerProfileInstance norsavanProfile = PlayerProfileInstance.GetNorsavanProfile();
			PsychedImage.SetSprite(norsavanProfile.GetPsychFaceSprite());
			PsychedText.text = MfUnity.Localization.Loc.Get("score_ui__player_psych", norsavanProfile.Name);
			// Fixed profile data is used here, so there is nothing to wait for.
			WaitForPlayerVersion = null;
			ShowContent(PsychedWithImagePanel);
			break;
		}
		default:
			Assert.Never("Unhandled answerType " + selectedOption.AnswerType);
			break;
		}
	}

	/// <summary>
	/// Fills the psyched text and image from the first listed profile that can be found; if none is
	/// found yet, the fields are left as they were.
	/// </summary>
	private void RefreshPlayerInfo()
	{
		if (WaitForPlayerVersion == null)
		{
			return;
		}
		foreach (KeyValuePair<string, int> current in WaitForPlayerVersion)
		{
			PlayerProfileInstance playerProfile = Player.GameInstance.GetPlayerProfile(current.Key);
			if (playerProfile != null)
			{
				PsychedText.text = MfUnity.Localization.Loc.Get("score_ui__player_psych", playerProfile.Name);
				PsychedImage.SetSprite(playerProfile.GetPsychFaceSprite());
				return;
			}
		}
	}

	private void ShowContent(GameObject target)
	{
		CorrectPanel.SetActive(CorrectPanel == target);
		PsychedPanel.SetActive(PsychedPanel == target);
		PsychedWithImagePanel.SetActive(PsychedWithImagePanel == target);
		// Correct plays a cheer; both psyched panels play the fog horn.
		if (target == CorrectPanel)
		{
			PsychAudio.Inst.PlayOnce("Hooray");
		}
		else
		{
			PsychAudio.Inst.PlayOnce("FogHorn");
		}
	}

	public void OnContinueClicked()
	{
		// Closes this set and opens ScoreSet in one AllTogether scope, asking it to show the
		// answer times.
		using (Manager.AllTogether())
		{
			CloseSet();
			Manager.OpenSet(delegate(ScoreSet set)
			{
				set.ShowAnswerTimes();
			});
		}
	}

	public override void OnBackClicked()
	{
		OnContinueClicked();
	}
}
