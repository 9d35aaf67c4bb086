using Core.Analytics;
using MfUnity.Localization;
using UnityEngine;

namespace Code.Onboarding
{
	/// <summary>
	/// The first run: the first intro video, the name prompt, the second video, then three tutorial
	/// popups pointing at the home screen. The player's progress is the name of the last step reached,
	/// kept as PlayerPrivateInstance.OnboardingCompleted; each step reached is also reported to
	/// analytics. The home screen drives it through IsFirstTutorialSatisfied on each focus.
	/// </summary>
	public class PsychOnboarding
	{
		private const int kPopupCount = 3;

		private AnalyticsSteps Step;
		private AnalyticsSteps PlayingVideoUntil;
		private bool ShowingPopup;

		/// <summary>
		/// Reads the progress of the logged-in player.
		/// </summary>
		public void Initialize()
		{
			Step = 0;
			PlayingVideoUntil = 0;
			ShowingPopup = false;
			string completed = Player.PlayerPrivateInstance.OnboardingCompleted;
			if (!string.IsNullOrEmpty(completed))
			{
				System.Enum.TryParse(completed, out Step);
			}
		}

		/// <summary>
		/// True once the first video has been seen. Each call also moves the onboarding on.
		/// </summary>
		public bool IsFirstTutorialSatisfied()
		{
			Advance();
			return Step >= AnalyticsSteps.FirstVideoComplete;
		}

		private void Advance()
		{
			if (PlayingVideoUntil != 0)
			{
				// The video set closes before it calls back, so its closing already counts.
				if (App.Inst.SetManager.IsSetOnStackOrQueued<PlayVideoSet>())
				{
					return;
				}
				VideoFinished();
			}
			if (ShowingPopup)
			{
				return;
			}
			switch (Step)
			{
			case 0:
			case AnalyticsSteps.FirstVideoStart:
				PlayVideo(PlayVideoSet.Intro1VideoPath, AnalyticsSteps.FirstVideoStart, AnalyticsSteps.FirstVideoComplete);
				break;
			case AnalyticsSteps.FirstVideoComplete:
			case AnalyticsSteps.SetNamePrompt:
				if (string.IsNullOrEmpty(Player.Profile.Name))
				{
					// The home screen asks for the name itself.
					if (Step != AnalyticsSteps.SetNamePrompt)
					{
						Record(AnalyticsSteps.SetNamePrompt);
					}
					break;
				}
				Record(AnalyticsSteps.SetNameComplete);
				PlayVideo(PlayVideoSet.Intro2VideoPath, AnalyticsSteps.SecondVideoStart, AnalyticsSteps.SecondVideoComplete);
				break;
			case AnalyticsSteps.SetNameComplete:
			case AnalyticsSteps.SecondVideoStart:
				PlayVideo(PlayVideoSet.Intro2VideoPath, AnalyticsSteps.SecondVideoStart, AnalyticsSteps.SecondVideoComplete);
				break;
			case AnalyticsSteps.SecondVideoComplete:
				ShowPopup(1);
				break;
			case AnalyticsSteps.Popup1Shown:
				ShowPopup(2);
				break;
			case AnalyticsSteps.Popup2Shown:
				ShowPopup(3);
				break;
			case AnalyticsSteps.Popup3Shown:
				Record(AnalyticsSteps.OnboardingComplete);
				break;
			}
		}

		private void PlayVideo(string path, AnalyticsSteps start, AnalyticsSteps complete)
		{
			Record(start);
			PlayingVideoUntil = complete;
			PlayVideoSet.Create(new[] { path }, ScreenOrientation.LandscapeLeft, FullScreenMovieControlMode.CancelOnInput, VideoFinished);
		}

		private void VideoFinished()
		{
			if (PlayingVideoUntil == 0)
			{
				return;
			}
			AnalyticsSteps complete = PlayingVideoUntil;
			PlayingVideoUntil = 0;
			Record(complete);
			if (complete == AnalyticsSteps.SecondVideoComplete)
			{
				ShowPopup(1);
			}
		}

		/// <summary>
		/// Popup n points at the home screen's n-th onboarding object; dismissing it shows the next,
		/// and dismissing the last completes the onboarding.
		/// </summary>
		private void ShowPopup(int number)
		{
			ShowingPopup = true;
			App.Inst.SetManager.OpenSet<TutorialSet>(set =>
			{
				HomeSet home = App.Inst.SetManager.GetSetByTypeTopmost<HomeSet>();
				GameObject[] targets = { home.OnboardingTitleBorder, home.OnboardingPlaySubtext, home.OnboardingJoinAGame };
				set.SetTarget(targets[number - 1].transform, Loc.Get("onboarding__popup_" + number + "_body"), () =>
				{
					ShowingPopup = false;
					if (number < kPopupCount)
					{
						ShowPopup(number + 1);
					}
					else
					{
						Record(AnalyticsSteps.OnboardingComplete);
					}
				});
				Record(AnalyticsSteps.Popup1Shown + (number - 1));
			});
		}

		private void Record(AnalyticsSteps step)
		{
			Step = step;
			// The analytic events of the onboarding start at FirstVideoStart, in the same order.
			PsychAnalytics.TrackOnboardingStep(AnalyticEvents.FirstVideoStart + (step - AnalyticsSteps.FirstVideoStart));
			Player.PlayerPrivateInstance.SetOnboardingCompleted(step.ToString(), null, error =>
			{
				error.BodyMessage = Loc.Get("general_error");
			});
		}
	}
}
