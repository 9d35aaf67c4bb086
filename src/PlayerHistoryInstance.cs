/*
 * Reads a player's history: a total of correct answers and a count per other player kept in
 * PlayersPsyched. Writes go through REST calls and show a loading popup until they finish.
 * Profiles of other players are fetched once per id, and their pictures go into a dedicated asset
 * set. DeleteAllHistory unloads that set.
 */
using Firebase;
using MfUnity.Localization;
using System.Collections.Generic;

public class PlayerHistoryInstance : FirebaseClassObject
{
	public const string kPlayerPictureFakeSet = "[history_player_picture_fake_set]";

	public FirebaseSingleValue<long> TotalCorrectAnswersFirebase;
	public FirebaseSingleValueDictionary<long> PlayersPsyched;

	/// <summary>
	/// This references temporary player profiles for other players.
	/// </summary>
	private Dictionary<string, PlayerProfileInstance> OtherPlayerProfilesCache = new Dictionary<string, PlayerProfileInstance>();

	public PlayerHistoryInstance(bool isDummyObject, string pathWithName, string objectName) : base(isDummyObject, pathWithName, objectName)
	{
	}

	public long TotalCorrectAnswers { get { return TotalCorrectAnswersFirebase.Value; } }

	public override void SetupChildren()
	{
		TotalCorrectAnswersFirebase = CreateChildObject< FirebaseSingleValue<long> >("TotalCorrectAnswers");
		PlayersPsyched = CreateChildObject< FirebaseSingleValueDictionary<long> >("PlayersPsyched");
	}

	public void DeleteAllHistory()
	{
		LoadingPopup popup = LoadingPopup.Create();

		// Only PlayersPsyched is removed, and TotalCorrectAnswers is left as it was. The picture
		// set is unloaded on success and on failure alike.
		RESTWrapper.RemoveData(
			"Delete_All_History",
			PlayersPsyched,
			() =>
			{
				popup.Close();
				ResourceCache.Inst.UnloadSetAssets(kPlayerPictureFakeSet);
			},
			error =>
			{
				popup.Close();
				ResourceCache.Inst.UnloadSetAssets(kPlayerPictureFakeSet);

				error.BodyMessage = Loc.Get("failed to delete history");
			}
		);
	}

	public void ClearPlayerEntry(string playerId)
	{
		FirebaseSingleValueDictionary<long> newEntry = CreateDummyObject< FirebaseSingleValueDictionary<long> >();
		// The entry is set to 0 rather than removed, so the key remains in PlayersPsyched.
		newEntry.AddDummyValue(playerId, 0);

		LoadingPopup popup = LoadingPopup.Create();

		RESTWrapper.Patch(
			"Clear_Player_Entry",
			PlayersPsyched,
			newEntry,
			popup.Close,
			error =>
			{
				popup.Close();

				error.BodyMessage = Loc.Get("failed to clear players entry");
			}
		);
	}

	public PlayerProfileInstance GetOtherPlayerProfile(string playerId)
	{
		PlayerProfileInstance profile;
		if (!OtherPlayerProfilesCache.TryGetValue(playerId, out profile))
		{
			// Its picture loads into kPlayerPictureFakeSet, so those assets are released by
			// DeleteAllHistory.
			profile = PlayerProfileInstance.CreateTempAndFetchData(playerId, kPlayerPictureFakeSet, false);
			OtherPlayerProfilesCache[playerId] = profile;
		}

		return profile;
	}
}
