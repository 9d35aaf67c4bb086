/*
 * Mirrors a settings node holding a static-data version string and a token, and restarts the login
 * process when the version changes. Every local update compares the version before and after the
 * base applies the data. A change away from a non-empty earlier value calls
 * LoginScreenSet.CreateAndInitLoginProcess, while the first value to arrive does not.
 */
using UnityEngine;

using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.Util;

using Firebase;
using Game;
using Loc = MfUnity.Localization.Loc;
using Core.Logging;

using Code.Game.Networking;

public class SettingsInstance : FirebaseClassObject
{
	public const string kSettingsPath = "Settings";

	public FirebaseSingleValue<string> StaticDataVersionFirebase;
	public FirebaseSingleValue<string> TokenFirebase;

	public string StaticDataVersion { get { return StaticDataVersionFirebase.Value; } }
	public string Token { get { return TokenFirebase.Value; } }

	public SettingsInstance(bool isDummyObject, string pathWithName, string objectName)
		: base(isDummyObject, pathWithName, objectName)
	{
	}

	public override void SetupChildren()
	{
		StaticDataVersionFirebase = CreateChildObject<FirebaseSingleValue<string>>("StaticDataVersion");
		TokenFirebase = CreateChildObject<FirebaseSingleValue<string>>("Token");
	}

	public override void OnListenerError(NetworkError error)
	{
		base.OnListenerError(error);
		MfLog.Error(LC.firebase, "SettingsInstance Listener error: {0}", error.Info);
		error.BodyMessage = Loc.Get("general_error");
	}

	protected override void _InternalUpdateLocalData(object data, UpdateTypes updateType)
	{
		// Read before the base call, because the base replaces the value.
		string oldStaticDataVersion = StaticDataVersion;
		base._InternalUpdateLocalData(data, updateType);
		// An unset earlier version counts as a first load. For example, null to "5" does nothing,
		// while "5" to "6" restarts login.
		if (!string.IsNullOrEmpty(oldStaticDataVersion) && oldStaticDataVersion != StaticDataVersion)
		{
			LoginScreenSet.CreateAndInitLoginProcess();
		}
	}
}
