/*
 * A wait overlay that opens at once but stays transparent until its delay runs out, then shows a
 * stepping spinner. Back is ignored. Close does nothing if the popup has already been destroyed.
 */
using MfUnity.UI.Set;
using UnityEngine;

[IgnoreSetFocus]
public class LoadingPopup : Popup {
    public RectTransform Spinner;
    public CanvasGroup CanvasGroup;

    private float ShowTimer;

    public static LoadingPopup Create(float waitSecondsToShow = 1f) {
        LoadingPopup popup = App.Inst.SetManager.OpenImmediate<LoadingPopup>();
        popup.CanvasGroup.alpha = 0f;
        popup.ShowTimer = waitSecondsToShow;
        return popup;
    }

    public void Close() {
        if (this) {
            CloseSet();
        }
    }

    public override void Update() {
        ShowTimer -= Time.deltaTime;

        if (ShowTimer <= 0f) {
            if (CanvasGroup.alpha < 1f) {
                CanvasGroup.alpha = 1f;
            }

            // Turns clockwise in five 72-degree steps per second. At Time.time 12.45 the step is
            // floor(0.45/0.2) = 2, which gives -144 degrees.
            Spinner.eulerAngles = new Vector3(0f, 0f, Mathf.Floor((Time.time % 1f) / 0.2f) * 0.2f * -360f);
        }
    }

    public override void OnBackClicked() {
        // intentionally empty... cannot escape this
    }
}
