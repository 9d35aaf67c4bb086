/*
 * Drives one round's question screen, from typing an answer through waiting for the other players
 * to picking an answer. Update calls RefreshAnswers whenever the game instance's Version changes.
 * RefreshAnswers reads the shared round state and shows exactly one of three panels through
 * ShowContent: input, waiting or selection. Answer and player rows are pooled in two caches and
 * reused by index; surplus rows are deactivated rather than destroyed. The show animation for the
 * answer list is built in ShowOptions, and OnShowAnswer reacts to each step as it plays.
 */
using System.Collections.Generic;
using MfUnity.Extensions;
using MfUnity.UI.UIAnim;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuestionAnswerSet : Set
{
	/// <summary>
	/// Tinted with the deck's question colour in UpdateQuestionUI; each image keeps its own alpha.
	/// </summary>
	public Image[] ColoredElements;

	public GameObject AnswerInputPanel;

	public GameObject WaitingPanel;

	public GameObject AnswerSelectPanel;

	public GameObject TextEntrySpace;

	public GameObject DisabledPanel;

	public RectTransform WaitingAnchor;

	public RectTransform WaitingAnimAnchor;

	public RectTransform AnswerAnchor;

	public ScrollRect AnswerScroll;

	public Image QuestionPlayerImage;

	public Text TitleText;

	public Text QuestionText;

	public InputField InputField;

	public Text InputFieldPrompt;

	public Text InputCountText;

	public Text AnswerPromptText;

	public UIAnimGroup UIAnimGroup;

	public UIAnim ShowStartAnim;

	public UIAnim ShowFinishAnim;

	/// <summary>
	/// Last game-instance Version that was rendered, so Update only refreshes when the round data
	/// has changed.
	/// </summary>
	private int CurrentGameInstVersion;

	private List<PlayerItem> PlayerItemsCache = new List<PlayerItem>();

	private List<AnswerItem> AnswerItemsCache = new List<AnswerItem>();

	protected override void Initialize()
	{
		base.Initialize();
		// The spawned diamonds become the first child of WaitingAnimAnchor, which UpdateQuestionUI
		// later recolours.
		GameObject animatedDiamonds = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "AnimatedDiamonds"));
		animatedDiamonds.transform.SetParent(WaitingAnimAnchor, false);
		animatedDiamonds.SetActive(true);
		// Every typed character passes through ValidateChar, and a '\0' result makes the
		// InputField drop it.
		InputField.onValidateInput = (string text, int charIndex, char addedChar) => ValidateChar(addedChar);
	}

	public override void Update()
	{
		base.Update();
		if (Manager.CurrentSet == this)
		{
			// With no game instance, RefreshAnswers is called every frame, and it sends the user
			// back to the home set.
			if (Player.GameInstance == null)
			{
				RefreshAnswers();
			}
			else if (CurrentGameInstVersion != Player.GameInstance.Version)
			{
				CurrentGameInstVersion = Player.GameInstance.Version;
				RefreshAnswers();
			}
		}
		if (InputField.isFocused)
		{
			// The text entry space is shown on focus but is only hidden again by ClearOldAnswers.
			TextEntrySpace.SetActive(true);
		}
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		RefreshAnswers();
	}

	public void ClearOldAnswers()
	{
		InputField.text = string.Empty;
		TextEntrySpace.SetActive(false);
	}

	/// <summary>
	/// Letters are lowercased and kept, and so are digits, punctuation other than '.', and
	/// whitespace other than '\n' and '\r'; anything else maps to '\0'. For example, 'A' becomes
	/// 'a', ',' and ' ' are kept, and '.' and '\n' are rejected.
	/// </summary>
	public static char ValidateChar(char addedChar)
	{
		if (char.IsLetter(addedChar))
		{
			if (char.IsUpper(addedChar))
			{
				return char.ToLower(addedChar);
			}
			return addedChar;
		}
		if ((!char.IsPunctuation(addedChar) || addedChar == '.') && !char.IsDigit(addedChar) && (!char.IsWhiteSpace(addedChar) || addedChar == '\n' || addedChar == '\r'))
		{
			return '\0';
		}
		return addedChar;
	}

	/// <summary>
	/// Activates only the target panel among the three content panels; passing any other object
	/// hides all three.
	/// </summary>
	private void ShowContent(GameObject target)
	{
		AnswerInputPanel.SetActive(AnswerInputPanel == target);
		WaitingPanel.SetActive(WaitingPanel == target);
		AnswerSelectPanel.SetActive(AnswerSelectPanel == target);
	}

	private void RefreshAnswers()
	{
		if (Player.GameInstance == null)
		{
			GameInstance.ReturnToHomeSet(MfUnity.Localization.Loc.Get("popup_ui__game_ended"));
			return;
		}
		// The version is recorded before validation, so an invalid state is not retried until the
		// next version change.
		CurrentGameInstVersion = Player.GameInstance.Version;
		if (!Player.GameInstance.ValidateGameState())
		{
			return;
		}
		if (Player.GameInstance.GameState != GameStates.RoundInProgress)
		{
			// The close and the open of RoundEndSet are grouped in one AllTogether scope, and the
			// new set is told to show this player's results.
			using (Manager.AllTogether())
			{
				CloseSet();
				Manager.OpenSet(delegate(RoundEndSet set)
				{
					set.ShowYourResults();
				});
			}
			return;
		}
		UpdateQuestionUI();
		Firebase.FirebaseSingleValueDictionary<string> playerEnteredOptionList = Player.GameInstance.GameRound.PlayerEnteredOptionList;
		// The local player has not submitted an answer yet, so only the input panel is relevant.
		if (!playerEnteredOptionList.ContainsKey(Player.PlayerID))
		{
			ShowContent(AnswerInputPanel);
			return;
		}
		IList<PlayerProfileInstance> activePlayers = Player.GameInstance.GetPlayerByState(PlayerGameStates.Active);
		Firebase.FirebaseObjectDictionary<PlayerSelectedOptionInstance> playerSelectedOptionsList = Player.GameInstance.GameRound.PlayerSelectedOptionsList;
		bool haveAllAnswers = true;
		foreach (PlayerProfileInstance player in activePlayers)
		{
			if (!playerEnteredOptionList.ContainsKey(player.PlayerId))
			{
				haveAllAnswers = false;
				break;
			}
		}
		if (haveAllAnswers && !playerSelectedOptionsList.ContainsKey(Player.PlayerID))
		{
			// The selection panel is already up, so the list is not rebuilt; rebuilding would
			// reshuffle the answers and replay the animation on every version change.
			if (AnswerSelectPanel.activeSelf)
			{
				return;
			}
			ShowOptions();
		}
		else
		{
			ShowPlayerStatuses(haveAllAnswers);
		}
		// Only the host ends the round, once the number of selections reaches the number of active
		// players.
		if (playerSelectedOptionsList.Count >= activePlayers.Count && Player.GameInstance.HostId == Player.PlayerID)
		{
			Player.GameInstance.EndRound();
		}
	}

	private void UpdateQuestionUI()
	{
		DeckTemplate deckTemplate = Player.GameInstance.GameRound.DeckTemplate;
		Color questionColor;
		// The return value is not checked, so questionColor is whatever the parse leaves in it.
		ColorUtil.TryParseHtmlColor(deckTemplate.QuestionColor, out questionColor);
		foreach (Image image in ColoredElements)
		{
			image.color = new Color(questionColor.r, questionColor.g, questionColor.b, image.color.a);
		}
		// Expects the diamonds object created in Initialize to be the anchor's first child; its
		// child images get the full colour, alpha included.
		if (WaitingAnimAnchor.childCount > 0)
		{
			Transform child = WaitingAnimAnchor.GetChild(0);
			if (child)
			{
				for (int j = 0; j < child.childCount; j++)
				{
					Image diamondImage = child.GetChild(j).GetComponent<Image>();
					if (diamondImage)
					{
						diamondImage.color = questionColor;
					}
				}
			}
		}
		TitleText.text = deckTemplate.GetLocalizedName();
		PlayerProfileInstance selectedPlayerForRound = Player.GameInstance.GameRound.GetSelectedPlayerForRound();
		QuestionPlayerImage.gameObject.SetActive(selectedPlayerForRound != null);
		if (selectedPlayerForRound != null)
		{
			QuestionPlayerImage.SetSprite(selectedPlayerForRound.GetProfilePictureSprite());
		}
		QuestionText.text = deckTemplate.GetLocalizedQuestion(Player.GameInstance.GameRound.QuestionNumber, selectedPlayerForRound);
		InputFieldPrompt.text = deckTemplate.GetLocalizedPrompt(selectedPlayerForRound);
		bool isQuestionAboutYou = selectedPlayerForRound != null && selectedPlayerForRound.PlayerId == Player.PlayerID;
		// The player the question is about gets the pick-best prompt, and everyone else gets the
		// plain answer prompt.
		AnswerPromptText.text = isQuestionAboutYou ? MfUnity.Localization.Loc.Get("in_play_ui__pick_best") : MfUnity.Localization.Loc.Get("in_play_ui__answer_prompt");
	}

	private void ShowOptions()
	{
		// Unrestricted movement lets OnShowAnswer push the content beyond its bounds during the
		// animation; the finish step restores Elastic.
		AnswerScroll.movementType = ScrollRect.MovementType.Unrestricted;
		Color questionColor;
		ColorUtil.TryParseHtmlColor(Player.GameInstance.GameRound.DeckTemplate.QuestionColor, out questionColor);
		List<UIAnim> showAnims = new List<UIAnim>();
		List<AnswerOption> allSelectableOptions = Player.GameInstance.GameRound.GetAllSelectableOptions();
		for (int i = 0; i < allSelectableOptions.Count; i++)
		{
			AnswerItem answerItem = AnswerItemsCache.GetOrDefault(i);
			if (!answerItem)
			{
				answerItem = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "AnswerItem")).GetComponent<AnswerItem>();
				answerItem.Initialize(AnswerAnchor, OnSelectAnswer);
				AnswerItemsCache.Add(answerItem);
			}
			// Each new item goes into a random slot from 0 to i, in both the sibling order and the
			// animation list. With three options, item 2 may land in slot 0, 1 or 2, giving a
			// shuffled order.
			int slot = Random.Range(0, i + 1);
			answerItem.transform.SetSiblingIndex(slot);
			showAnims.Insert(slot, answerItem.ShowUIAnim);
			answerItem.SetAnswer(allSelectableOptions[i]);
			answerItem.SetColor(questionColor);
			answerItem.HideUIAnim.ForceLerp(1f);
			answerItem.gameObject.SetActive(true);
		}
		// Pooled items beyond the current option count stay cached but hidden.
		for (int j = allSelectableOptions.Count; j < AnswerItemsCache.Count; j++)
		{
			AnswerItemsCache[j].gameObject.SetActive(false);
		}
		ShowContent(AnswerSelectPanel);
		// The answers animate in reverse of the slot order, bracketed by the start and finish
		// animations.
		showAnims.Reverse();
		showAnims.Insert(0, ShowStartAnim);
		showAnims.Add(ShowFinishAnim);
		UIAnimGroup.SetUIAnims(showAnims.ToArray());
		// OnShowAnswer runs for each animation in the group.
		UIAnimGroup.Animate(OnShowAnswer);
	}

	private void ShowPlayerStatuses(bool haveAllAnswers)
	{
		IList<PlayerProfileInstance> activePlayers = Player.GameInstance.GetPlayerByState(PlayerGameStates.Active);
		Firebase.FirebaseSingleValueDictionary<string> playerEnteredOptionList = Player.GameInstance.GameRound.PlayerEnteredOptionList;
		Firebase.FirebaseObjectDictionary<PlayerSelectedOptionInstance> playerSelectedOptionsList = Player.GameInstance.GameRound.PlayerSelectedOptionsList;
		for (int i = 0; i < activePlayers.Count; i++)
		{
			PlayerItem playerItem = PlayerItemsCache.GetOrDefault(i);
			if (!playerItem)
			{
				playerItem = ResourceCache.Inst.Create(UnixyPath.Combine("UI", "PlayerReadyItem")).GetComponent<PlayerItem>();
				playerItem.Initialize(WaitingAnchor);
				PlayerItemsCache.Add(playerItem);
			}
			PlayerProfileInstance playerProfileInstance = activePlayers[i];
			playerItem.SetPlayer(playerProfileInstance);
			// Before everyone has answered, 'ready' means the player has entered an answer; after
			// that, it means they have selected one.
			playerItem.SetReady(haveAllAnswers ? playerSelectedOptionsList.ContainsKey(playerProfileInstance.PlayerId) : playerEnteredOptionList.ContainsKey(playerProfileInstance.PlayerId));
			playerItem.gameObject.SetActive(true);
		}
		for (int j = activePlayers.Count; j < PlayerItemsCache.Count; j++)
		{
			PlayerItemsCache[j].gameObject.SetActive(false);
		}
		ShowContent(WaitingPanel);
	}

	private void OnShowAnswer(UIAnim anim)
	{
		if (anim == ShowStartAnim)
		{
			// Offsets the content upward by 200 per animation in the group. Three answers plus the
			// start and finish give 5 × 200 = 1000.
			AnswerScroll.content.anchoredPosition = Vector2.up * (UIAnimGroup.UIAnims.Length * 200f);
			return;
		}
		if (anim == ShowFinishAnim)
		{
			AnswerScroll.movementType = ScrollRect.MovementType.Elastic;
			return;
		}
		foreach (AnswerItem answerItem in AnswerItemsCache)
		{
			if (anim == answerItem.ShowUIAnim)
			{
				// Each answer's show animation scrolls the list to that item over 0.3 seconds.
				CoroutineRunner.StartCoroutine("ScrollToAnswerItem: " + answerItem.gameObject.name, AnswerScroll.ScrollToChildCoroutine(answerItem.gameObject, 0.3f));
				break;
			}
		}
		PsychAudio.Inst.PlayOnce("ScoreCardCorrect");
	}

	/// <summary>
	/// Back does not leave the round; it opens the options popup.
	/// </summary>
	public override void OnBackClicked()
	{
		OnOptionsClicked();
	}

	public void OnAnswerValueChanged()
	{
		// Shows the characters left, e.g. a limit of 40 with "hello" typed shows 35.
		InputCountText.text = MfUnity.Localization.Loc.Format(InputField.characterLimit - InputField.text.Length);
		// The disabled overlay covers the input while the text is empty.
		DisabledPanel.SetActive(InputField.text.Length == 0);
	}

	public void OnSubmitClicked()
	{
		// Empty text is ignored; otherwise the answer is added to the round, and the resulting
		// version change moves the screen on through Update.
		if (!string.IsNullOrEmpty(InputField.text))
		{
			PsychAudio.Inst.PlayOnce("ShortcutsDown");
			Player.GameInstance.GameRound.AddPlayerEnteredOption(InputField.text);
			Core.Analytics.PsychAnalytics.TrackAnswerSet(Player.GameInstance.DeckTemplateForNextRound.RowName, Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(), Player.GameInstance.HostId, Player.GameInstance.StartTime.ToString(), Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(), Player.GameInstance.MaxRounds.ToString(), Player.GameInstance.CurrentRoundNumber.ToString(), Player.GameInstance.AskEllenOnForNextRound.ToString());
		}
	}

	public void OnSelectAnswer(AnswerItem answerItem)
	{
		// An answer keyed to the local player is their own, so a warning is shown and nothing is
		// selected.
		if (answerItem.AnswerOption.AnswerKey == Player.PlayerID)
		{
			Manager.OpenSet<WarningPopup>(delegate(WarningPopup set)
			{
				set.Ok(MfUnity.Localization.Loc.Get("in_play_ui__own_answer_body"));
			});
			return;
		}
		PsychAudio.Inst.PlayOnce("CorrectChime");
		Player.GameInstance.GameRound.SelectOption(answerItem.AnswerOption);
		Core.Analytics.PsychAnalytics.TrackAnswerSelected(Player.GameInstance.DeckTemplateForNextRound.RowName, Player.GameInstance.DeckTemplateForNextRound.IsUnlocked.ToString(), Player.GameInstance.HostId, Player.GameInstance.StartTime.ToString(), Player.GameInstance.GetPlayerByState(PlayerGameStates.Active).Count.ToString(), Player.GameInstance.MaxRounds.ToString(), Player.GameInstance.CurrentRoundNumber.ToString(), Player.GameInstance.AskEllenOnForNextRound.ToString());
	}

	public void OnOptionsClicked()
	{
		Manager.OpenSet<OptionsPopup>();
	}
}
