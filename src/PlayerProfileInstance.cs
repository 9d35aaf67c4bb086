/*
 * Represents a player's profile node (name, player ID and two picture references) and turns those
 * references into sprites. CreateTempAndFetchData builds a standalone profile for any player ID,
 * fills in local placeholder values and sets HasTempData until the next local data update clears
 * it. Sprite requests go through InternalGetPicture, which selects the current picture set, falls
 * back to a default asset name and loads either from a URL or from local art. The setters send one
 * dummy value per field through RESTWrapper while a LoadingPopup stays open.
 */
using System;


using UnityEngine;

using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.Util;

using Firebase;
using Game;
using Loc = MfUnity.Localization.Loc;
using Code.Game.Networking;


using Core.Analytics;

public class PlayerProfileInstance : FirebaseClassObject
{
	public FirebaseSingleValue<string> NameFirebase;
	public FirebaseSingleValue<string> PlayerIdFirebase;
	public FirebaseSingleValue<string> ProfilePictureFirebase;
	public FirebaseSingleValue<string> PsychFacePictureFirebase;

	/// <summary>
	/// Set by CreateTempAndFetchData and cleared by the _InternalUpdateLocalData override.
	/// </summary>
	public bool HasTempData;

	/// <summary>
	/// Selected before every picture load; while it is null or empty, no set is selected.
	/// </summary>
	private string FakeSetNameForPicture = null;
	private bool PreloadImages = false;

	/// <summary>
	/// Built on first use by GetNorsavanProfile and shared by every later caller.
	/// </summary>
	private static PlayerProfileInstance _NorsavanProfile;

	public string Name { get { return NameFirebase.Value; } }
	public string PlayerId { get { return PlayerIdFirebase.Value; } }
	public string ProfilePicture { get { return ProfilePictureFirebase.Value; } }
	public string PsychFacePicture { get { return PsychFacePictureFirebase.Value; } }

	public PlayerProfileInstance(bool isDummyObject, string pathWithName, string objectName)
		: base(isDummyObject, pathWithName, objectName)
	{
	}

	public static PlayerProfileInstance CreateTempAndFetchData(string playerID, string fakeSetNameForPicture, bool preloadImages = false)
	{
		string goName = "Profile";
		// The player's node path plus "Profile", the same node that PlayerPrivateInstance exposes
		// as its Profile child.
		string path = RESTWrapper.CombinePath(PlayerPrivateInstance.GetPathFromPlayerID(playerID), goName);

		PlayerProfileInstance playerProfile = CreateRootObject<PlayerProfileInstance>(path, goName);

		playerProfile.SetFakeSetNameForPicture(fakeSetNameForPicture);

		// The placeholder ID and name are applied locally as updates, so readers have values
		// before the fetch returns.
		playerProfile.PlayerIdFirebase.UpdateLocalData(playerID, UpdateTypes.Websocket, true);
		playerProfile.NameFirebase.UpdateLocalData("Loading Name", UpdateTypes.Websocket, true);
		playerProfile.HasTempData = true;

		playerProfile.PreloadImages = preloadImages;

		// There is no success callback. A fetch error is consumed and only asserted, so the caller
		// keeps the placeholder profile.
		playerProfile.RefreshDataFromServer("Create_Temp_And_Fetch_Data", null, error =>
		{
			error.Consume();
			Core.Diagnostics.Assert.Never("failed to fetch player: " + playerID);
		});

		return playerProfile;
	}

	protected override void _InternalUpdateLocalData(object data, UpdateTypes updateType)
	{
		base._InternalUpdateLocalData(data, updateType);

		// Any update, from any source, clears the flag after the base has applied the data.
		HasTempData = false;
	}

	public override void OnNewDataForGameplay()
	{
		base.OnNewDataForGameplay();
		if (PreloadImages)
		{
			// Both sprites are only requested; the returned tokens are discarded.
			GetProfilePictureSprite();
			GetPsychFaceSprite();
		}
	}

	public override void SetupChildren()
	{
		NameFirebase = CreateChildObject<FirebaseSingleValue<string>>("Name");
		PlayerIdFirebase = CreateChildObject<FirebaseSingleValue<string>>("PlayerId");
		ProfilePictureFirebase = CreateChildObject<FirebaseSingleValue<string>>("ProfilePicture");
		PsychFacePictureFirebase = CreateChildObject<FirebaseSingleValue<string>>("PsychFacePicture");
	}

	public void SetFakeSetNameForPicture(string newFakeSet)
	{
		// Unloads the previous set only if one was set and the new name differs. For example,
		// switching from "A" to "B" unloads "A", while setting "A" again unloads nothing.
		if (!string.IsNullOrEmpty(FakeSetNameForPicture) && newFakeSet != FakeSetNameForPicture)
		{
			ResourceCache.Inst.UnloadSetAssets(FakeSetNameForPicture);
		}
		FakeSetNameForPicture = newFakeSet;
	}

	public void SetName(string newName, Action onSuccess, Action<NetworkError> onError)
	{
		FirebaseSingleValue<string> newNameDummy = CoreFirebaseObject.CreateDummyObject<FirebaseSingleValue<string>>();
		newNameDummy.SetDummyValue(newName);

		LoadingPopup progressWindow = LoadingPopup.Create();

		RESTWrapper.OverrideData(
			"Set_Name",
			NameFirebase,
			newNameDummy,
			() =>
			{
				progressWindow.Close();
				onSuccess.SafeInvoke();
			},
			error =>
			{
				progressWindow.Close();
				onError.SafeInvoke(error);
			});
	}

	public void SetProfilePicture(string pictureUrl)
	{
		FirebaseSingleValue<string> newPictureUrlDummy = CoreFirebaseObject.CreateDummyObject<FirebaseSingleValue<string>>();
		newPictureUrlDummy.SetDummyValue(pictureUrl);

        LoadingPopup progressWindow = LoadingPopup.Create();


        // Captured before the request for the analytics call, and read from Player.Profile rather
        // than from this instance.
        bool firstPic = string.IsNullOrEmpty(Player.Profile.ProfilePicture);

        RESTWrapper.OverrideData(
			"Set_Profile_Picture",
			ProfilePictureFirebase,
			newPictureUrlDummy,
			() =>
			{
				// Both outcomes unload the kPlayerPictureFakeSet assets before closing the popup.
				ResourceCache.Inst.UnloadSetAssets(GameInstance.kPlayerPictureFakeSet);
				PsychAnalytics.TrackChangeProfileImage(pictureUrl, firstPic.ToString());
                progressWindow.Close();
			},
			error =>
			{
				ResourceCache.Inst.UnloadSetAssets(GameInstance.kPlayerPictureFakeSet);
				progressWindow.Close();
				error.BodyMessage = Loc.Get("error_messages__profile_upload_fail");
			});
	}

	/// <summary>
	/// Follows the same flow as SetProfilePicture for the second picture field, with its own error
	/// message key.
	/// </summary>
	public void SetPsychFacePicture(string pictureUrl)
	{
		FirebaseSingleValue<string> newPsychFaceDummy = CoreFirebaseObject.CreateDummyObject<FirebaseSingleValue<string>>();
		newPsychFaceDummy.SetDummyValue(pictureUrl);

        LoadingPopup progressWindow = LoadingPopup.Create();

        bool firstPic = string.IsNullOrEmpty(Player.Profile.PsychFacePicture);

        RESTWrapper.OverrideData(
			"Set_Psych_Face_Picture",
			PsychFacePictureFirebase,
			newPsychFaceDummy,
			() =>
			{
				ResourceCache.Inst.UnloadSetAssets(GameInstance.kPlayerPictureFakeSet);
                PsychAnalytics.TrackChangeProfileImage(pictureUrl, firstPic.ToString());
                progressWindow.Close();
			},
			error =>
			{
				ResourceCache.Inst.UnloadSetAssets(GameInstance.kPlayerPictureFakeSet);
				progressWindow.Close();
				error.BodyMessage = Loc.Get("error_messages__psych_face_upload_fail");
			});
	}

	public static PlayerProfileInstance GetNorsavanProfile()
	{
		if (_NorsavanProfile == null)
		{
			// Created only once; the face is picked at random on this first call, and every later
			// call returns the same one.
			_NorsavanProfile = CoreFirebaseObject.CreateDummyObject<PlayerProfileInstance>();
			_NorsavanProfile.NameFirebase.SetDummyValue(Loc.Get("norsavan"));
			_NorsavanProfile.ProfilePictureFirebase.SetDummyValue("NorsavanIcon");
			_NorsavanProfile.PsychFacePictureFirebase.SetDummyValue(GetRandomNorsavanPsychFace());
		}
		return _NorsavanProfile;
	}

	public static string GetRandomNorsavanPsychFace()
	{
		string[] norsavanFaces = new string[] { "NorsavanFace1", "NorsavanFace2", "NorsavanFace3", "NorsavanFace4", "NorsavanFace5" };
		// Integer Range excludes its upper bound, so the index falls between 0 and 4.
		return norsavanFaces[UnityEngine.Random.Range(0, norsavanFaces.Length)];
	}

	public IAsyncToken<Sprite> GetProfilePictureSprite()
	{
		return InternalGetPicture(ProfilePicture, "defaultprofile", "ProfilePicture");
	}

	public IAsyncToken<Sprite> GetPsychFaceSprite()
	{
		return InternalGetPicture(PsychFacePicture, "defaultpsych", "PsychPicture");
	}

	private IAsyncToken<Sprite> InternalGetPicture(string assetName, string defaultAssetName, string folderName)
	{
		if (!string.IsNullOrEmpty(FakeSetNameForPicture))
		{
			// Called only for its effect; the returned value is not used.
			ResourceCache.Inst.FromSet(FakeSetNameForPicture);
		}

		// For example, an empty PsychFacePicture becomes "defaultpsych" and loads from
		// Art/PsychPicture/defaultpsych.
		if (string.IsNullOrEmpty(assetName))
		{
			assetName = defaultAssetName;
		}

		// A "http" prefix in any letter case is loaded by URL. Anything else loads from
		// Art/<folder>/<name>, with the default asset's path as the backup.
		if (assetName.StartsWith("http", StringComparison.OrdinalIgnoreCase))
		{
			return ResourceCache.Inst.LoadSpriteFromURL(assetName);
		}

		return ResourceCache.Inst.LoadSprite(
			false,
			assetName,
			UnixyPath.Combine("Art", folderName, assetName),
			UnixyPath.Combine("Art", folderName, defaultAssetName));
	}
}
