using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MfUnity.UI;

public class SubmitButton : Selectable
{
	public Button.ButtonClickedEvent OnClick;

	/// <summary>
	/// Set on press and cleared once all touches and the left button are up, so OnClick fires on
	/// release even off the button.
	/// </summary>
	private bool IsSubmitting;

	private void Update()
	{
		if (this.IsSubmitting)
		{
			// This fires on the frame after every pointer is released, so one press gives one
			// submit.
			if (Input.touchCount == 0 && !Input.GetMouseButton(0))
			{
				if (this.OnClick != null)
					this.OnClick.Invoke();

				this.IsSubmitting = false;
			}
			//Lastly, if the client uses PointerClick and is using a mouse, we needs to catch the mouse button
			//Condition is specifically for left click because some clients require using right clicks for navigation
			else if (Input.GetMouseButtonUp(0))
			{
				if (this.OnClick != null)
					this.OnClick.Invoke();

				this.IsSubmitting = false;
			}
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);

		if (this.interactable)
			this.IsSubmitting = true;
	}
}
