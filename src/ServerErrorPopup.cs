using UnityEngine;
using UnityEngine.UI;
using MfUnity.UI.UIAnim;
using MfUnity.Localization;
using Core.Diagnostics;
using Core.Logging;

/// <summary>
/// Presents a server error to the user. Note that Managers as a rule should not handle
/// errors. Managers can handle the error explicitly when it is expected (for example,
/// signup by email), or can pass it up as an unhandled error, which will end up here.
/// </summary>
public class ServerErrorPopup : Popup
{
	public Text BodyText;

	private Firebase.NetworkError Error;

	public static void Create(Firebase.NetworkError error)
	{
		// The error is consumed before the popup opens, so it is not also handled as unhandled
		// elsewhere.
		error.Consume();

		App.Inst.SetManager.OpenImmediate<ServerErrorPopup>( (set) =>
		{
			if (string.IsNullOrEmpty(error.BodyMessage))
			{
				// A missing body message still shows a name-type text, so the user never sees an
				// empty popup.
				Assert.Never(LC.Utilities, "BodyMessage not specified for server error. ErrorInfo: {0}", error);
				error.BodyMessage = error.NameForLogging + "-" + error.Type.ToString();
			}

			set.BodyText.text = error.BodyMessage;
		});
	}

	protected override void CloseSet()
	{
		// Closing this popup and starting the login process happen as one batched set change.
		using (this.Manager.AllTogether())
		{
			base.CloseSet();
			LoginScreenSet.CreateAndInitLoginProcess();
		}
	}
}
