/*
 * Runs the pre-round countdown. StartCountdown shows the next round's deck and arms the counter,
 * then Update advances one step per bump animation until CountdownCompleted turns true for other
 * code to poll.
 */
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.UI;

public class CountdownPanel : MonoBehaviour {
    /// <summary>
    /// Four steps: the first bump shows no digit, and the next three show 3, 2 and 1, each with a
    /// sound.
    /// </summary>
    private const int CountdownTime = 4;

    public UIAnim BumpUIAnim;
    public RectTransform DeckAnimAnchor;
    public Text CountdownAnimText;

    /// <summary>
    /// Starts true so that Update stays idle until StartCountdown.
    /// </summary>
    [System.NonSerialized]
    public bool CountdownCompleted = true;
    private DeckButton DeckButton;
    private int WaitCount;

    public void Initialize(Transform anchor) {
        transform.SetParent(anchor, false);
    }

    private void Update() {
        // A step starts only after the previous bump has finished, so the pace follows the
        // animation's length. Once WaitCount reaches 0 after the "1", the next idle frame marks
        // completion.
        if (!CountdownCompleted && !BumpUIAnim.IsPlaying) {
            if (WaitCount <= 0) {
                CountdownCompleted = true;
            }
            else {
                BumpUIAnim.Animate();

                if (WaitCount <= 3) {
                    CountdownAnimText.text = WaitCount.ToString();
                    PsychAudio.Inst.PlayOnce("321");
                }
                else {
                    CountdownAnimText.text = string.Empty;
                }

                WaitCount--;
            }
        }
    }

    public void StartCountdown() {
        if (!DeckButton) {
            DeckButton = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "DeckButton")).GetComponent<DeckButton>();
            DeckButton.transform.SetParent(DeckAnimAnchor, false);
        }

        DeckButton.SetDeck(Player.GameInstance.DeckTemplateForNextRound);
        DeckButton.gameObject.SetActive(true);

        CountdownAnimText.text = string.Empty;
        WaitCount = CountdownTime;
        CountdownCompleted = false;
    }
}
