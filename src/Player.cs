/*
 * Holds the current session's private player data, game and settings as static references. Each
 * setter disposes the previous instance when it is replaced by a different one, so assigning the
 * same instance again does nothing. Replacing the private data or the game also unloads the shared
 * player-picture set. Unload sets all three to null in turn, which disposes whatever was loaded.
 */
using Firebase;

using Code.Game.Networking;
using Code.Onboarding;

public static class Player
{
	public static PlayerPrivateInstance	_PlayerPrivateInstance;
	public static GameInstance			_GameInstance;
	public static SettingsInstance		_SettingsInstance;

	/// <summary>
	/// Profile dereferences PlayerPrivateInstance, so reading it after Unload, or before that
	/// instance is assigned, throws.
	/// </summary>
	public static string PlayerID { get { return MfWebServices.PlayerId; } }
	public static PlayerProfileInstance Profile { get { return PlayerPrivateInstance.Profile; } }
	public static PsychOnboarding Onboarding = new PsychOnboarding();


	public static PlayerPrivateInstance	PlayerPrivateInstance
	{
		get
		{
			return _PlayerPrivateInstance;
		}
		set
		{
			if (_PlayerPrivateInstance != null && _PlayerPrivateInstance != value)
			{
				_PlayerPrivateInstance.Dispose();
				ResourceCache.Inst.UnloadSetAssets(GameInstance.kPlayerPictureFakeSet);
				_PlayerPrivateInstance = null;
			}

			_PlayerPrivateInstance = value;
		}
	}
	public static GameInstance			GameInstance
	{
		get
		{
			return _GameInstance;
		}
		set
		{
			if (_GameInstance != null && _GameInstance != value)
			{
				_GameInstance.Dispose();
				ResourceCache.Inst.UnloadSetAssets(GameInstance.kPlayerPictureFakeSet);
				_GameInstance = null;
			}

			_GameInstance = value;
		}
	}

	public static SettingsInstance		SettingsInstance
	{
		get
		{
			return _SettingsInstance;
		}
		set
		{
			if (_SettingsInstance != null && _SettingsInstance != value)
			{
				_SettingsInstance.Dispose();
				_SettingsInstance = null;
			}

			_SettingsInstance = value;
		}
	}

	public static void Unload()
	{
		PlayerPrivateInstance = null;
		GameInstance = null;
		SettingsInstance = null;
	}
}
