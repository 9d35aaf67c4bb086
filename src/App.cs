using System;
using UnityEngine;

/// <summary>
/// The game's first scene object: holds the set manager and the blur behind popups, and starts the
/// login on Start.
/// </summary>
public class App : MfUnity.MfApp
{
	/// <summary>
	/// A pause longer than this restarts the login process on resume, unless a custom duration was
	/// set for this pause.
	/// </summary>
	private const int kDefaultReloginOnMinimizeDuration = 60;

	public static new App Inst { get; private set; }

	public static bool IsOutOfSpace { get; private set; }
	public static long DiskAdditonalSpaceRequired { get; private set; }

	public PsychSetManager SetManager { get; private set; }
	public Behaviour BlurBehind { get; private set; }

	private int ReloginOnMinimizeDuration = kDefaultReloginOnMinimizeDuration;
	private DateTime PausedAt;

	protected override void Awake()
	{
		base.Awake();
		Inst = this;
		SetManager = gameObject.AddComponent<PsychSetManager>();
		BlurBehind = gameObject.AddComponent<Behaviour>();
		BlurBehind.enabled = false;
	}

	private void Start()
	{
		LoginScreenSet.FirstLoad = true;
		LoginScreenSet.CreateAndInitLoginProcess();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			PausedAt = DateTime.UtcNow;
			return;
		}
		bool relogin = (DateTime.UtcNow - PausedAt).TotalSeconds > ReloginOnMinimizeDuration;
		ReloginOnMinimizeDuration = kDefaultReloginOnMinimizeDuration;
		if (relogin)
		{
			LoginScreenSet.CreateAndInitLoginProcess();
		}
	}

	/// <summary>
	/// For the next pause only, e.g. while the phone's photo picker is open.
	/// </summary>
	public void SetCustomReloginOnMinimizeDuration(int seconds)
	{
		ReloginOnMinimizeDuration = seconds;
	}

	public void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// The data folder lacks room for the static data; the login screen shows how much more is needed.
	/// </summary>
	public static void OutOfSpace(long sizeNeeded)
	{
		IsOutOfSpace = true;
		DiskAdditonalSpaceRequired = sizeNeeded;
	}
}
