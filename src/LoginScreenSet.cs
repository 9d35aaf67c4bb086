using System;
using System.Diagnostics;
using Game.Network;
using Code.Game.Networking;
using Core;
using Core.Analytics;
using Core.Diagnostics;
using Core.Logging;
using Core.Native;
using Firebase;
using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.ThirdParty.Fabric;
using MfUnity.UI;
using MfUnity.Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Startup screen driving a per-frame state machine over DataStep: authenticate, load settings, get
/// the player id, sync static data, sync player state, then restore or drop the last joined game.
/// </summary>
public class LoginScreenSet : Set
{
	private enum DataStep
	{
		/// <summary>
		/// Steps start at 100; order matters only in that each step sets the next one explicitly.
		/// </summary>
		[DBString("Init")]						Init = 100,
		[DBString("AuthenticateFirebase")]		AuthenticateFirebase,
			
		[DBString("GetStaticDataVersion")]		GetStaticDataVersion,
		[DBString("GetPlayerId")]				GetPlayerId,
		[DBString("SyncingStaticData")]			SyncingStaticData,
		[DBString("SyncPlayerState")]			SyncPlayerState,
		[DBString("SyncJoinedGameInstance")]	SyncJoinedGameInstance,
			
		[DBString("ReadyToEnterGame")]			ReadyToEnterGame,
			
		[DBString("Completed")]					Completed,
		/// <summary>
		/// Parked while an async request is in flight so Update does not issue it again; the
		/// callback moves to the next step.
		/// </summary>
		[DBString("WaitForCallback")]			WaitForCallback,
		/// <summary>
		/// Terminal until InitLoginProcess is called again, usually from a failure popup's OK
		/// button.
		/// </summary>
		[DBString("Failed")]					Failed
	}
	
	private const string kPublicInternetUrl = "https://www.google.com";
	public RectTransform LogoAnchor;
	public RectTransform DotsAnchor;
	public Text LoadingText;
	public Text BuildInfoText;
	
	private DataStep LastStep = DataStep.Failed;
	private DataStep _CurrentStep = DataStep.Init;
	private DBEnumMap<DataStep> DataStepsMap = new DBEnumMap<DataStep>();
	public Action OnLoginScreenComplete;
	private static LoginLogoSet LoginLogo;
	private WarningPopup LoginFailedPopup;
	
	/// <summary>
	/// When true, the SyncJoinedGameInstance step restores an unfinished match; CloseLoginScreen
	/// resets it to false so later logins only reattach the game instance.
	/// </summary>
	public static bool FirstLoad = false;
	
	public static void CreateAndInitLoginProcess()
	{
		// Reuse an existing login screen if one is open, and avoid queueing a second one.
		LoginScreenSet loginScreenSet = App.Inst.SetManager.GetSetByTypeTopmost<LoginScreenSet>();
		if (loginScreenSet)
		{
			loginScreenSet.InitLoginProcess();
		}
		else
		{
			if (!App.Inst.SetManager.IsSetQueued<LoginScreenSet>())
			{
				App.Inst.SetManager.OpenImmediate<LoginScreenSet>();
			}
		}
	}
	
	public override bool UseSoftClose()
	{
		return false;
	}
	
	public void CloseLoginScreen(Action onClose = null)
	{
		using (Manager.AllTogether())
		{
			// Enable analytics when jumping to game
			RESTWrapper.SetInitializedForGameplay(true);	
			
			CloseSet();
			OnLoginScreenComplete.SafeInvoke();
			OnLoginScreenComplete = null;
			onClose.SafeInvoke();
			
			FirstLoad = false;
		}
	}
	
	[Conditional("NOT_ANDROID")]
	public void LoginLogoCompleted()
	{
		LoginLogo = null;
	}
	
	public override void OnBackClicked()
	{
		
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public override void OnSetFocus()
	{
		SetRandomLoadingText();
	}
	
	public override void OnSetFocusOut()
	{
	}
	
	public void ReEnterFocus()
	{
	}
	
	public override void Update()
	{
		base.Update();
		
		UpdateDataLogin();
	}
	
	protected override void Initialize()
	{
		base.Initialize();

		InitLoginProcess();
		
		GameObject titleLogo = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "TitleLogo"));
		titleLogo.transform.SetParent(LogoAnchor, false);
		titleLogo.SetActive(true);
		
		GameObject animatedDots = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "AnimatedDots"));
		animatedDots.transform.SetParent(DotsAnchor, false);
		animatedDots.SetActive(true);

		SelectServer(Game.Settings.Credentials.FirebaseDBUrl, Game.Settings.Credentials.FirebaseAPIKey, Game.Settings.Credentials.MfWebServiceUrl);
	}

	public void SelectServer(string selectedUrl, string urlApiKey, string webServiceUrl)
	{
		Assert.IsNotNull(selectedUrl, "Firebase url cannot be null");
		Assert.IsNotNull(urlApiKey, "Firebase api key cannot be null");
		Assert.IsNotNull(webServiceUrl, "Web service url cannot be null");
		
		RESTWrapper.Initialize(urlApiKey, selectedUrl, DeviceBridge.GetSavedUdid(), OnAuthError, OnUnhandledNetworkError);
	}
	
	private static void OnAuthError(NetworkError error)
	{
		// Consumed so no other handler reacts to this error as well.
		error.Consume();
		
		// If a server error popup is already shown or queued, it owns the recovery and no second
		// retry is started.
		if (App.Inst.SetManager.IsSetOnStackOrQueued<ServerErrorPopup>())
		{
			return;
		}
		
		LoginScreenSet lss = App.Inst.SetManager.GetSetByTypeTopmost<LoginScreenSet>();
		if (lss)
		{
			lss.CurrentStep = DataStep.Failed;
			
			// We failed authenticating.  We are in the login flow now
			// Ping google to see if we have internet access at all
			CoroutineRunner.WwwGet(kPublicInternetUrl, (resultWWW) =>
			{
				if (string.IsNullOrEmpty(resultWWW.error))
				{
					lss.InitLoginProcess();
				}
				else
				{
					lss.FailAndShowPopup(Loc.Get("error_messages__no_net_connection"), lss.InitLoginProcess);
				}
			});
		}
		else
		{
			CreateAndInitLoginProcess();
		}
	}
	
	private static void OnUnhandledNetworkError(NetworkError error)
	{
		error.Consume();
		
		// Login screen is the focused set
		LoginScreenSet lss = App.Inst.SetManager.GetSetByTypeTopmost<LoginScreenSet>();
		// On the login screen, errors restart the login flow; elsewhere they open one server error
		// popup at most.
		if (lss)
		{
			lss.FailAndShowPopup(error.BodyMessage, lss.InitLoginProcess);
		}
		else if (!App.Inst.SetManager.IsSetOnStackOrQueued<ServerErrorPopup>())
		{
			ServerErrorPopup.Create(error);
		}
	}
	
	private DataStep CurrentStep
	{
		get { return _CurrentStep; }
		set
		{
			if (value != _CurrentStep)
			{
				_CurrentStep = value;
			}
		}
	}

	[Conditional("NOT_ANDROID")]
	private void ShowLoginLogo ()
	{
		if (LoginLogo != null)
		{
			App.Inst.SetManager.CloseSet(LoginLogo);
		}
		
		// Any previous logo set is closed first so only one is ever open; the static field keeps
		// it across login screen instances.
		LoginLogo = App.Inst.SetManager.OpenImmediate<LoginLogoSet>();
		if (LoginLogo)
		{
			LoginLogo.LoginSet = this;
		}
	}

	/// <summary>
	/// Resets static data and the connection state, then restarts the state machine from Init;
	/// analytics stay off until CloseLoginScreen.
	/// </summary>
	public void InitLoginProcess()
	{
		// Clear Game Data
		GameData.StaticData.Reset();
		
		RESTWrapper.State = RESTWrapper.ConnectionStates.None;
		
		// Don't let RESTWrapper send Error/Game events to Firebase Analytics until login is complete
		RESTWrapper.SetInitializedForGameplay(false);
		
		CurrentStep = DataStep.Init;
	}
	
	private void FailAndShowPopup(Localized bodyText, Action onOkCallback)
	{
		CurrentStep = DataStep.Failed;
		
		// Only one failure popup at a time; the field is cleared after OK, so later failures can
		// show a new one.
		if (!LoginFailedPopup)
		{
			LoginFailedPopup = Manager.OpenImmediate<WarningPopup>((@set) =>
			{
				@set.Ok(bodyText, () =>
				{
					onOkCallback.SafeInvoke();
					LoginFailedPopup = null;
				});
			});
		}
	}
	
	private void SetRandomLoadingText()
	{
		// Range with ints excludes the upper bound, so index is 1 to 4.
		int index = UnityEngine.Random.Range(1, 5);
		LoadingText.text = Loc.Get("login_ui__random_loading_" + index);
	}
	
	// @NOTE: Based on state machine as follows:
	// LS AuthenticateFirebase -> LS GetStaticDataVersion -> LS GetPlayerId -> LS SyncingStaticData -> LS SyncPlayerState -> LS SyncJoinedGameInstance -> LS CloseLoginScreen -> HS HomeScreen
	// or 
	// LS AuthenticateFirebase -> LS GetStaticDataVersion -> LS GetPlayerId -> LS SyncingStaticData -> LS SyncPlayerState -> LS SyncJoinedGameInstance -> LS CloseLoginScreen
	private void UpdateDataLogin()
	{
		// Checked every frame; moving to Failed stops repeated popups until a retry resets the
		// step.
		if (CurrentStep != DataStep.Failed && App.IsOutOfSpace)
		{
			FailAndShowPopup(Loc.Get("login_ui__insufficient_space", App.DiskAdditonalSpaceRequired), InitLoginProcess);
		}
		
		switch (CurrentStep)
		{
		case DataStep.Init:
			{
				CurrentStep = DataStep.AuthenticateFirebase;
				break;
			}
		case DataStep.AuthenticateFirebase:
			{
				//			only get here after RESTWrapper has authenticated
				if(RESTWrapper.State == RESTWrapper.ConnectionStates.Authenticated)
				{
					CurrentStep = DataStep.GetStaticDataVersion;
				}
				break;
			}
		case DataStep.GetStaticDataVersion:
			{
				// Set before the request so the next frames wait; the success callback overwrites
				// it with GetPlayerId.
				CurrentStep = DataStep.WaitForCallback;
				
				if(Player.SettingsInstance == null)
				{
					Player.SettingsInstance = CoreFirebaseObject.CreateRootObject<SettingsInstance>("Settings", "Settings");
					Player.SettingsInstance.AddListener();
				}
				Player.SettingsInstance.RefreshDataFromServer("Get_Settings", () =>
				{
					CurrentStep = DataStep.GetPlayerId;
				}, (NetworkError error) =>
				{
					error.Consume();
					FailAndShowPopup(Loc.Get("error_messages__static_data_failed"), InitLoginProcess);
				});
				
				break;
			}
		case DataStep.GetPlayerId:
			{
				CurrentStep = DataStep.WaitForCallback;
				
				// Retrieve the Identifier and grab the save string from it.
				// This will be the Player ID
				string webServiceUrl = Game.Settings.Credentials.MfWebServiceUrl;
				MfWebServices.Initialize(webServiceUrl, () =>
				{
					CurrentStep = DataStep.SyncingStaticData;
				}, 
				delegate(NetworkError error)
				{
					error.Consume();
					FailAndShowPopup(Loc.Get("error_messages__player_data_failed"), InitLoginProcess);
				});
				
				break;
			}
		case DataStep.SyncingStaticData:
			{
				StaticData staticData = GameData.StaticData;
				
				// This step does not move to WaitForCallback; it polls every frame until both
				// static data and GameData report synced.
				if (!staticData.SyncInProgress && !staticData.IsSynced)
				{
					// Only sync if we are not already trying and not already synced
					staticData.Sync();
				}
				
				if (staticData.IsSynced && GameData.IsSynced)
				{
					string staticDataVersion = GameData.GamePropertyData.MinClientVersion;
					
					// An empty minimum version skips the check. If the bundle version is lower,
					// the popup's OK opens the store and login stays Failed.
					if (!string.IsNullOrEmpty(staticDataVersion) && BundleVersionUtil.CompareBundleVersions(Game.Settings.AppSettings.BundleVersion, staticDataVersion) < 0)
					{
						FailAndShowPopup(Loc.Get("error_messages__game_out_of_date"), () =>
						{
							Application.OpenURL(GameData.GamePropertyData.AppStoreUrl);
						});
					}
					else
					{
						CurrentStep = DataStep.SyncPlayerState;
					}
				}
				break;
			}
		case DataStep.SyncPlayerState:
			{
				CurrentStep = DataStep.WaitForCallback;
				
				if (Player.PlayerPrivateInstance == null)
				{
					Player.PlayerPrivateInstance = CoreFirebaseObject.CreateRootObject<PlayerPrivateInstance>(PlayerPrivateInstance.GetPathFromPlayerID(Player.PlayerID), Player.PlayerID);
					Player.PlayerPrivateInstance.AddListener();
				}
				// The success callback runs onboarding, analytics and crash user name only after
				// player state exists, because they read Player.Profile.
				Player.PlayerPrivateInstance.Sync(() =>
				{
					string osversion = SystemInfo.operatingSystem;
					CurrentStep = DataStep.SyncJoinedGameInstance;
					Player.Onboarding.Initialize();

					Core.Analytics.PsychAnalytics.TrackPlayerLogin(osversion);
					
					MfCrashlyticsGlue.setUserName(Player.Profile.Name);
				}, (NetworkError error) =>
				{
					error.Consume();
					FailAndShowPopup(Loc.Get("error_messages__player_data_failed"), InitLoginProcess);
				});
				
				break;
			}
		case DataStep.SyncJoinedGameInstance:
			{
				CurrentStep = DataStep.WaitForCallback;
				// Get the game instance of the game player last joined. Restore the last joined game state
				GameInstance.GetFromJoinedGame((newGameInst) =>
				{
					// Only do the restore on the first launch, not when we return from a game
					if (FirstLoad)
					{
						// decide where we need to put the player
						Action actionToRestoreGameInstance = GetActionToRestoreGameInstance(newGameInst);

						// If we need to restore, set the player and enable the listener
						if (actionToRestoreGameInstance != null)
						{
							Player.GameInstance = newGameInst;
							Player.GameInstance.AddListener();
						}
						// Otherwise, we need a new game... make sure we clear any files
						else if(newGameInst != null)
						{
							// An unrestorable game is left by a guest by clearing the joined
							// record; a host ends it instead.
							if (newGameInst.HostId != Player.PlayerID)
							{
								Player.PlayerPrivateInstance.ClearJoinedGame();
							}
							else
							{
								// If it's the same host, we need to end the game
								newGameInst.EndGame(false);
							}
						}
						
						CloseLoginScreen(() =>
						{
							Manager.OpenSet<HomeSet>();
							
							actionToRestoreGameInstance.SafeInvoke();
						});
					}
					else
					{
						// IMPORTANT: @NOTE:
						// Make sure don't clean up anything because we need it later
						Player.GameInstance = newGameInst;
						
						if(Player.GameInstance != null)
						{
							Player.GameInstance.AddListener();
						}
						
						CloseLoginScreen();
					}
					// Set after the close call so this step never runs again, including after the
					// callbacks above.
					CurrentStep = DataStep.Completed;
				}, delegate(NetworkError error)
				{
					error.Consume();
					FailAndShowPopup(Loc.Get("error_messages__sync_game_failed"), InitLoginProcess);
				});
				
				break;
			}
		}
	}

	/// <summary>
	/// Returns the screen to reopen for an unfinished match, or null when the game timed out,
	/// ended, never started, or the player is not an active or pending member.
	/// </summary>
	public Action GetActionToRestoreGameInstance(GameInstance gameInst)
	{
		PlayerGameStates playerState = PlayerGameStates.None;
		
		// are we still in a game in the past
		if (gameInst != null && gameInst.IsTimedOut())
		{
			return null;
		}
		
		// Set the player up before we start. If the player has played this game inst then do the following
		if (gameInst != null && gameInst.GameState != GameStates.GameEnded && gameInst.GameState != GameStates.None && gameInst.PlayersFirebase.ContainsKey(Player.PlayerID))
		{
			// Check if the player was in the game inst
			PlayerGameStates playerGameState = GameInstance.PlayerGameStatesMap[gameInst.PlayersFirebase[Player.PlayerID]];
			playerState = playerGameState;
			if (playerGameState != PlayerGameStates.None &&
			    playerGameState != PlayerGameStates.KickedOut &&
			    playerGameState != PlayerGameStates.Quit)
			{
				switch (gameInst.GameState)
				{
				case GameStates.NotStarted:
					{
						// If it's a new game and this player is the host
						if (gameInst.HostId == Player.PlayerID)
						{
							return () =>
							{
								// Go straight to host set
								Manager.OpenSet<HostGameSet>();
							};
						}
						else
						{
							return () =>
							{
								Manager.OpenSet<JoinGameSet>((@set) =>
								{
									@set.ResetInputField();
								});
							};
						}
					}
				case GameStates.RoundInProgress:
					{
						switch (playerState)
						{
						case PlayerGameStates.Active:
							{
								return () =>
								{
									// The game is still going to send them to play the round they were most recently in
									// Clear the old answers so we start fresh
									Manager.OpenSet<QuestionAnswerSet>((@set) =>
									{
										@set.ClearOldAnswers();
									});
								};
							}
						default:
							{
								// Unexpected states fall through to the final return null, so the
								// player just lands on the home screen.
								Assert.Never(LC.UI, "Unknown PlayerGameStates when trying to recover game. PlayerGameStates: {0}", playerState);
								break;
							}
						case PlayerGameStates.Pending:
							{
								return () =>
								{
									Manager.OpenSet<JoinGameSet>((@set) =>
									{
										@set.ResetInputField();
									});
								};
							}
						}
						break;
					}
				case GameStates.RoundEnded:
					{
						switch (playerState)
						{
						case PlayerGameStates.Active:
							{
								return () =>
								{
									// The game is still going to send them to play the round they were most recently in
									// Show the answer times and go to the next round
									Manager.OpenSet<ScoreSet>((@set) =>
									{
										@set.ShowAnswerTimes();
									});
								};
							}
						default:
							{
								Assert.Never(LC.UI, "Unknown PlayerGameStates when trying to recover game. PlayerGameStates: {0}", playerState);
								break;
							}
						case PlayerGameStates.Pending:
							{
								return () =>
								{
									Manager.OpenSet<JoinGameSet>((@set) =>
									{
										@set.ResetInputField();
									});
								};
							}
						}
						break;
					}
				default:
					{
						Assert.Never(LC.UI, "Unknown GameState when trying to recover game. GameState: {0}", gameInst.GameState);
						break;
					}
				}
			}
		}
		
		return null;
	}
}
