using System;
using UnityEngine;

/// <summary>
/// The studio's logo over the login screen, on builds that show it: it stays for a moment and then
/// tells the login screen that it is done.
/// </summary>
public class LoginLogoSet : Set
{
	private const float kShowSeconds = 2f;

	[NonSerialized]
	public LoginScreenSet LoginSet;

	private float ShownFor;

	public override void Update()
	{
		base.Update();
		ShownFor += Time.deltaTime;
		if (ShownFor >= kShowSeconds)
		{
			LoginSet.LoginLogoCompleted();
			CloseSet();
		}
	}

	public override void OnBackClicked()
	{
	}
}
