/*
 * Displays one answer option as a row: the filtered answer text, an optional count with a singular
 * or plural label, a tint, and correct and Norsavan markers. Initialize parents the row and stores
 * a click callback, and OnAnswerClicked passes this item to it. Optional UI references are
 * null-checked, so a prefab can leave them out.
 */
using MfUnity.Localization;
using MfUnity.UI.Set;
using MfUnity.UI.UIAnim;
using MfUnity.Extensions;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

public class AnswerItem : MonoBehaviour {
    public Text AnswerText;
    public Text CountText;
    public Text TimesText;
    public GameObject CorrectPanel;
    public GameObject NorsavanPanel;
    public Image ColoredElement;
    public UIAnim ShowUIAnim;
    public UIAnim HideUIAnim;

    /// <summary>
    /// Not serialized; only SetAnswer sets it.
    /// </summary>
    [NonSerialized]
    public AnswerOption AnswerOption;
    private Action<AnswerItem> OnClickCallback;

    public void Initialize(Transform anchor, Action<AnswerItem> onClickCallback = null) {
        transform.SetParent(anchor, false);
        OnClickCallback = onClickCallback;
    }

    public void SetAnswer(AnswerOption answerOption) {
        AnswerOption = answerOption;

        AnswerText.text = ValidateAnswerText(answerOption.Answer);
    }

    public void SetCount(int count) {
        if (CountText) {
            CountText.text = Loc.Format(count);
        }
        if (TimesText) {
            // Only a count of exactly 1 takes the singular key; 0 and every other count take the
            // plural one.
            if (count == 1) {
                TimesText.text = Loc.Get("in_play_ui__time");
            }
            else {
                TimesText.text = Loc.Get("in_play_ui__times");
            }
        }
    }

    public void SetColor(Color color) {
        if (ColoredElement) {
            // Only the RGB is replaced. The element's current alpha is kept, so any transparency
            // set in the prefab survives recoloring.
            ColoredElement.color = new Color(color.r, color.g, color.b, ColoredElement.color.a);
        }
    }

    public void SetCorrect(bool isCorrect) {
        if (CorrectPanel) {
            CorrectPanel.SetActive(isCorrect);
        }
    }

    public void SetNorsavan(bool isNorsavan) {
        if (NorsavanPanel) {
            NorsavanPanel.SetActive(isNorsavan);
        }
    }

    public void OnAnswerClicked() {
        OnClickCallback.SafeInvoke(this);
    }

    /// <summary>
    /// Runs each character through QuestionAnswerSet.ValidateChar and drops those it maps to '\0',
    /// so the result can be shorter than the input.
    /// </summary>
    private string ValidateAnswerText(string answer_text) {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < answer_text.Length; i++) {
            char c = QuestionAnswerSet.ValidateChar(answer_text[i]);
            if (c != '\0') {
                sb.Append(c);
            }
        }

        return sb.ToString();
    }
}
