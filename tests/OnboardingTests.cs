/*
 * Takes a new player through onboarding against the in-process server and checks the step the game
 * stores in OnboardingCompleted. Progress is read from the server's database. Videos and analytics
 * events are read from Debug.KeptLog after a unique marker line, so lines from earlier launches in
 * the same process are ignored. A relaunch with a stored step checks that onboarding resumes from
 * that step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The first run: the videos, the name prompt and the tutorial popups.</summary>
	public class OnboardingTests
	{
		private static string Progress(Harness game)
		{
			return (string)game.Server.Database.Get(game.UserPath + "/OnboardingCompleted");
		}

		private static void NameThePlayer(Harness game)
		{
			game.RunUntil(() => game.Top is ProfileSet);
			ProfileSet profile = (ProfileSet)game.Top;
			// Ending the edit saves the typed name; the wait makes sure it has reached the player
			// before back is pressed.
			profile.InputField.Type("Newcomer");
			profile.OnNameEndEdit();
			game.RunUntil(() => Player.Profile.Name == "Newcomer");
			profile.OnBackClicked();
		}

		private static void DismissPopup(Harness game, int number)
		{
			game.RunUntil(() => game.Top is TutorialSet);
			// Each popup is identified by the number in its body text key.
			Assert.Equal("onboarding__popup_" + number + "_body", ((TutorialSet)game.Top).MessageText.text);
			((TutorialSet)game.Top).OnDismissClicked();
		}

		[Fact]
		public void ANewPlayerSeesTheVideosTheNamePromptAndThePopupsOnce()
		{
			using (Harness game = new Harness())
			{
				string marker = "Onboarding test " + System.Guid.NewGuid();
				Debug.Log(marker);
				game.Launch();
				game.RunUntil(() => Debug.KeptLog.Contains("PlayFullScreenMovie: IntroVideo/intro1.mp4"));
				NameThePlayer(game);
				game.RunUntil(() => Debug.KeptLog.Contains("PlayFullScreenMovie: IntroVideo/intro2.mp4"));
				for (int popup = 1; popup <= 3; popup++)
					DismissPopup(game, popup);
				game.RunUntil(() => Progress(game) == "OnboardingComplete");
				// Only analytics lines without "=" are compared, so events that carry parameters
				// are left out of the sequence.
				Assert.Equal(new[] { "FirstVideoStart", "FirstVideoComplete", "PlayerAskedToSetName", "SetName", "SecondVideoStart", "SecondVideo", "ShowFirstPopup", "ShowSecondPopup", "ShowThirdPopup", "OnboardingComplete" },
					Debug.KeptLog.SkipWhile(l => l != marker).Where(l => l.StartsWith("Analytics: ") && !l.Contains("=")).Select(l => l.Substring("Analytics: ".Length).Trim()));

				// On the second launch, the home screen must come straight up and stay for 20 more
				// frames with no video played.
				int logged = Debug.KeptLog.Length;
				game.Launch();
				game.RunUntil(() => game.Top is HomeSet);
				game.RunFrames(20);
				Assert.True(game.Top is HomeSet);
				Assert.DoesNotContain(Debug.KeptLog.Skip(logged), l => l.StartsWith("PlayFullScreenMovie"));
			}
		}

		[Fact]
		public void ARelaunchMidwayGoesOnFromTheLastStepReached()
		{
			using (Harness game = new Harness())
			{
				game.Launch();
				game.RunUntil(() => Progress(game) == "SetNamePrompt");
				// The name is saved first so the later steps find a named player.
				game.Server.Database.Set(game.UserPath + "/Profile/Name", "Newcomer");
				// Each row holds the stored step, a log line expected after the relaunch, and the
				// step the game should then store; both video steps lead to Popup1Shown.
				foreach (string[] stepAndNext in new[]
				{
					new[] { "FirstVideoStart", "PlayFullScreenMovie: IntroVideo/intro1.mp4", "Popup1Shown" },
					new[] { "SecondVideoStart", "PlayFullScreenMovie: IntroVideo/intro2.mp4", "Popup1Shown" },
					new[] { "Popup1Shown", "Analytics: ShowSecondPopup", "Popup2Shown" },
				})
				{
					game.Server.Database.Set(game.UserPath + "/OnboardingCompleted", stepAndNext[0]);
					string marker = "Relaunch at " + stepAndNext[0];
					Debug.Log(marker);
					game.Launch();
					game.RunUntil(() => Progress(game) == stepAndNext[2]);
					Assert.Contains(Debug.KeptLog.SkipWhile(l => l != marker), l => l.StartsWith(stepAndNext[1]));
				}
				DismissPopup(game, 2);
				game.RunUntil(() => Progress(game) == "Popup3Shown");
			}
		}
	}
}
