/*
 * Message popup in two modes: Ok shows one button, Confirm shows ok and cancel with localized yes
 * and no defaults. Each button, and back, plays the close anim under a loading popup and runs the
 * matching stored action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MfUnity.Extensions;
using MfUnity.UI.UIAnim;
using MfUnity.Localization;

/// <summary>
/// Prompts the user for confirmation.
/// </summary>
public class WarningPopup : Popup
{
	public UIAnim CloseUIAnim;
	public GameObject CancelButton;
	public Text MessageText;
	public Text OkText;
	public Text CancelText;

	private Action OnCancelAction;
	private Action OnOkAction;

	public void Ok(string message, Action okAction = null, string okText = null)
	{
		this.MessageText.text = message;
		this.OnOkAction = okAction;
		// In Ok mode back runs okAction too, since the cancel button is hidden.
		this.OnCancelAction = okAction;

		this.OkText.text = string.IsNullOrEmpty(okText) ? Loc.Get("ok") : okText;
		this.CancelButton.SetActive(false);
	}

	public void Confirm(string message, Action okAction, Action cancelAction = null, string okText = null, string cancelText = null)
	{
		this.MessageText.text = message;
		this.OnOkAction = okAction;
		this.OnCancelAction = cancelAction;

		this.OkText.text = string.IsNullOrEmpty(okText) ? Loc.Get("yes") : okText;
		this.CancelText.text = string.IsNullOrEmpty(cancelText) ? Loc.Get("no") : cancelText;
		this.CancelButton.SetActive(true);
	}

	private void PlayCloseUIAnim()
	{
		var loadingPopup = LoadingPopup.Create(1.0f);
		this.CloseUIAnim.Animate( () =>
		{
			// The loading popup is closed before CloseSet, once the anim calls back.
			loadingPopup.Close();
			this.CloseSet();
		});
	}

	public override void OnBackClicked()
	{
		this.PlayCloseUIAnim();
		// The action runs right after the close anim is started, not after CloseSet.
		this.OnCancelAction.SafeInvoke();
	}

	public void OnCancelClicked()
	{
		this.PlayCloseUIAnim();
		this.OnCancelAction.SafeInvoke();
	}

	public void OnOkClicked()
	{
		this.PlayCloseUIAnim();
		this.OnOkAction.SafeInvoke();
	}
}
