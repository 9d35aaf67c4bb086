/*
 * Drives a returning player's home screen through Harness. Each test launches the game against the
 * in-process server, then clicks buttons or writes to the server's database, and runs frames until
 * the screen stack or the server data reaches the expected state. Effects that show on no screen,
 * such as opened URLs, played movies and the e-mail composer, are read back from Debug.KeptLog. A
 * server write reaches the player only after frames run, so a RunUntil on the player's local copy
 * follows each write before any action that depends on it. Some tests instead fill detached player
 * objects to check the login bonus, rate popup and IAP answer rules directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidStore;
using Code.Game.Networking;
using Core.Native;
using Firebase;
using Game.Network;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The jobs that start on the home screen.</summary>
	public class HomeTests
	{
		/// <summary>
		/// Unix seconds, read again on every access, so two uses a few lines apart can differ; the
		/// time checks below leave about a minute of margin.
		/// </summary>
		private static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		/// <summary>
		/// True only when a whole kept log line equals the given text, not when it merely contains
		/// it.
		/// </summary>
		private static bool Logged(string line)
		{
			return Debug.KeptLog.Contains(line);
		}

		/// <summary>
		/// Takes the first button under the topmost HomeSet whose deck row name matches; First
		/// throws if no such deck is shown.
		/// </summary>
		private static DeckButton DeckButton(string rowName)
		{
			HomeSet home = App.Inst.SetManager.GetSetByTypeTopmost<HomeSet>();
			return home.GetComponentsInChildren<DeckButton>().First(b => b.Deck.RowName == rowName);
		}

		/// <summary>
		/// Clicks the deck's button and waits for the DeckPopup; the cast assumes its content is an
		/// OpenDeck.
		/// </summary>
		private static OpenDeck OpenDeckPopup(Harness game, string rowName)
		{
			DeckButton(rowName).OnClicked();
			game.RunUntil(() => game.Top is DeckPopup);
			return (OpenDeck)((DeckPopup)game.Top).PopupContent;
		}

		[Fact]
		public void ADeckButtonShowsTheDeckAndBackClosesIt()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				OpenDeck openDeck = OpenDeckPopup(game, "poetry");

				// A fresh returning player sees text keys rather than translated text, a price of
				// 250 and a balance of 0.
				Assert.Equal("deck_names__poetry", openDeck.TitleText.text);
				Assert.Equal("poetry__poetry_description", openDeck.BodyText.text);
				Assert.Equal("250", openDeck.PlayButtonText.text);
				Assert.Equal("0", openDeck.PlayerCoinsText.text);

				// A loading popup can appear over the deck popup, so back is pressed only once Top
				// is no longer one.
				game.RunUntil(() => !(game.Top is LoadingPopup));
				game.Top.OnBackClicked();
				game.RunUntil(() => game.Top is HomeSet);
			}
		}

		[Fact]
		public void TheInfoButtonsShowAboutLegalHowToPlayAndFacebook()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				HomeSet home = game.TopAs<HomeSet>();
				// One InfoButton per anchor, the first found under it; the indices used below are
				// 0 how to play, 1 Facebook, 2 about, 3 legal.
				InfoButton[] info = home.InfoButtonAnchors.Select(a => a.GetComponentsInChildren<InfoButton>()[0]).ToArray();

				Func<int, Set> open = i =>
				{
					info[i].OnClicked();
					// Waits past both the home screen and any loading popup, so the returned Set
					// is the screen that the button opened.
					game.RunUntil(() => !(game.Top is HomeSet) && !(game.Top is LoadingPopup));
					return game.Top;
				};
				Action close = () =>
				{
					game.Top.OnBackClicked();
					game.RunUntil(() => game.Top is HomeSet);
				};

				AboutPsych about = (AboutPsych)((DeckPopup)open(2)).PopupContent;
				Assert.Equal("8.0.25", about.BuildVersionText.text);
				Assert.Equal("1", about.DataVersionText.text);
				close();

				((LegalJargon)((DeckPopup)open(3)).PopupContent).OnPrivacyPolicyClicked();
				Assert.True(Logged("OpenURL: http://publisher.example/privacy-policy"));
				close();

				HowToPlaySet howToPlay = (HowToPlaySet)open(0);
				Assert.Equal("how_to_play_ui__header_03", howToPlay.HeaderTexts[2].text);
				// The watch button plays both intro videos in turn; the wait needs the second
				// movie logged and the how-to-play screen back on top.
				howToPlay.OnWatchVideoClicked();
				game.RunUntil(() => Logged("PlayFullScreenMovie: IntroVideo/intro2.mp4") && game.Top is HowToPlaySet);
				Assert.True(Logged("PlayFullScreenMovie: IntroVideo/intro1.mp4"));
				close();

				// Facebook only opens a URL and shows no screen, so nothing needs closing.
				info[1].OnClicked();
				Assert.True(Logged("OpenURL: http://www.facebook.com/PsychApp"));
			}
		}

		[Fact]
		public void ContactSupportAttachesTheLast500LinesOfTheLogEncryptedWithTheDeviceId()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				for (int i = 0; i < 600; i++)
					Debug.Log("line " + i);

				game.TopAs<HomeSet>().OnContactCSClicked();

				// The attachment is App.log in the data directory that Harness sets through
				// GAME_DATA_DIR, encrypted with the saved device id; decrypting with that id must
				// give back the plain lines.
				string log = SupportEmail.Decrypt(File.ReadAllText(Path.Combine(game.DataDir, "App.log")), DeviceBridge.GetSavedUdid());
				// The trailing newline is trimmed first so that Split yields no empty last
				// element.
				string[] lines = log.TrimEnd('\n').Split('\n');
				Assert.Equal(500, lines.Length);
				Assert.Equal("line 599", lines[lines.Length - 1]);
				Assert.True(Logged("E-mail composer: to support@studio.example, subject home_ui__cs_button, attachment " + Path.Combine(game.DataDir, "App.log")));
			}
		}

		[Fact]
		public void BuyingADeckWithCoinsMovesItToTheOwnedDecks()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// 260 coins against the 250 price leaves exactly 10, so reaching 10 shows the
				// player was charged once.
				game.Server.Database.Set(game.UserPath + "/Coins", 260L);
				// The click must not happen before the new balance reaches the local copy, or the
				// purchase would see the old balance.
				game.RunUntil(() => Player.PlayerPrivateInstance.Coins == 260);

				OpenDeckPopup(game, "poetry").OnPlayClicked();

				game.RunUntil(() => Player.PlayerPrivateInstance.Coins == 10);
				HomeSet home = App.Inst.SetManager.GetSetByTypeTopmost<HomeSet>();
				// Waits for the owned-decks row to redraw with the bought deck, then checks that
				// the server recorded the ownership.
				game.RunUntil(() => home.OwnedDeckAnchor.GetComponentsInChildren<DeckButton>().Any(b => b.Deck.RowName == "poetry"));
				Assert.True((bool)game.Server.Database.Get(game.UserPath + "/OwnedDecks/poetry"));
			}
		}

		[Fact]
		public void TooFewCoinsWarnsAndSendsNothing()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// One coin short of the 250 price, so the purchase has to be refused.
				game.Server.Database.Set(game.UserPath + "/Coins", 249L);
				game.RunUntil(() => Player.PlayerPrivateInstance.Coins == 249);

				OpenDeckPopup(game, "poetry").OnPlayClicked();

				game.RunUntil(() => game.Top is WarningPopup);
				Assert.Equal("error_messages__not_enough_coins", ((WarningPopup)game.Top).MessageText.text);
				// The server must be untouched: still 249 coins and no OwnedDecks node.
				Assert.Equal(249, (long)game.Server.Database.Get(game.UserPath + "/Coins"));
				Assert.Null(game.Server.Database.Get(game.UserPath + "/OwnedDecks"));
			}
		}

		[Fact]
		public void BuyingWithCashFailsUnpaidAndWithTheServerRefusingTheReceipt()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				OpenDeck openDeck = OpenDeckPopup(game, "law");
				Assert.Equal(string.Empty, openDeck.HCCostText.text);

				// First pass: billing answers unpaid. Second pass: billing answers paid but the
				// server refuses the receipt, as the final log check shows. Both must end in the
				// same failure warning with no deck granted.
				foreach (bool paid in new[] { false, true })
				{
					// AnswersPaid is static, so the finally block resets it even when a wait times
					// out, and later tests start from unpaid.
					Billing.AnswersPaid = paid;
					try
					{
						game.RunUntil(() => !(game.Top is LoadingPopup));
						openDeck.OnPurchaseClicked();
						game.RunUntil(() => game.Top is WarningPopup);
					}
					finally
					{
						Billing.AnswersPaid = false;
					}
					Assert.Equal("home_ui__purchase_failure", ((WarningPopup)game.Top).MessageText.text);
					((WarningPopup)game.Top).OnOkClicked();
					Assert.Null(game.Server.Database.Get(game.UserPath + "/OwnedDecks"));
				}
				Assert.True(Logged("Warning: IAP: receipt refused: InvalidReceipt"));
			}
		}

		[Fact]
		public void TheLoginBonusIsCollectedOnceThePlayerIsADayOld()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// Two days old is past the one-day age limit; the relaunch lets startup see the
				// new age and show LoginBonusSet.
				game.Server.Database.Set(game.UserPath + "/CreatedTime", Now - 2 * 86400);
				game.Launch();
				game.RunUntil(() => game.Top is LoginBonusSet);

				((LoginBonusSet)game.Top).OnCollectClicked();

				game.RunUntil(() => game.Top is HomeSet);
				// From the returning player's 0 coins, the bonus gives 50.
				Assert.Equal(50, (long)game.Server.Database.Get(game.UserPath + "/Coins"));
				// The collect action stamps the collection time within the last minute.
				Assert.InRange((long)game.Server.Database.Get(game.UserPath + "/BonusCollectedTime"), Now - 60, Now);
			}
		}

		[Fact]
		public void TheRatePopupSendsHighRatingsToTheStoreAndRecordsIt()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// Four days old with the bonus already collected now, so the login bonus does not
				// show and the rate popup does.
				game.Server.Database.Patch(game.UserPath, new JsonObject { ["CreatedTime"] = Now - 4 * 86400, ["BonusCollectedTime"] = Now });
				game.Launch();
				game.RunUntil(() => game.Top is RateAppPopup);

				RateAppPopup rate = (RateAppPopup)game.Top;
				// A rating of 4 fills stars 0 to 3 only; index 4 stays empty.
				rate.OnRatingClicked(4);
				Assert.True(rate.StarFill[3].activeSelf);
				Assert.False(rate.StarFill[4].activeSelf);
				rate.OnSendClicked();

				Assert.True(Logged("OpenURL: https://store.example/apps/party-game"));
				game.RunUntil(() => game.Top is HomeSet);
				Assert.True((bool)game.Server.Database.Get(game.UserPath + "/RateAppStats/DidRateApp"));
			}
		}

		[Fact]
		public void BackOnTheHomeScreenAsksToQuit()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// Escape is the key Unity reports for the Android back button.
				Input.PressKey(KeyCode.Escape);
				game.RunUntil(() => game.Top is WarningPopup);

				((WarningPopup)game.Top).OnOkClicked();

				// OK on this warning requests that the application quit rather than closing a
				// screen.
				Assert.True(Application.isQuitRequested);
			}
		}

		[Fact]
		public void NoAdBannerShowsOnceTheAdsAreRemoved()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// The round trip to the profile screen and back shows the home screen again after
				// RemoveAds has arrived.
				game.Server.Database.Set(game.UserPath + "/RemoveAds", true);
				game.RunUntil(() => Player.PlayerPrivateInstance.RemoveAds);
				game.TopAs<HomeSet>().OnProfileClicked();
				game.RunUntil(() => game.Top is ProfileSet);
				game.Top.OnBackClicked();
				game.RunUntil(() => game.Top is HomeSet);

				// Only the latest banner line counts, so an earlier shown line from before
				// RemoveAds arrived does not matter.
				Assert.EndsWith(" hidden", Debug.KeptLog.Last(line => line.StartsWith("Ad banner")));
			}
		}

		[Fact]
		public void TheLoginBonusWaitsForTheDailyReset()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				DateTime now = DateTime.UtcNow;
				// The latest daily reset at or before now. For example, at 03:00 with a 05:00
				// reset time, today's 05:00 is still ahead, so lastReset becomes yesterday at
				// 05:00.
				DateTime lastReset = now.Date.Add(GameData.GamePropertyData.LoginBonusResetTime);
				if (lastReset > now)
					lastReset = lastReset.AddDays(-1);
				Func<long, long, bool> canCollect = (created, collected) =>
				{
					// A detached player under another user path, filled only locally, so the rule
					// is checked without touching the launched player.
					PlayerPrivateInstance player = Firebase.CoreFirebaseObject.CreateRootObject<PlayerPrivateInstance>("Users/other", "other");
					player.UpdateLocalData(new System.Collections.Generic.Dictionary<string, object> { { "CreatedTime", created }, { "BonusCollectedTime", collected } }, CoreFirebaseObject.UpdateTypes.Added, true);
					return player.CanCollectLoginBonus();
				};
				// One day and one minute old, just past the age limit.
				long dayOld = Now - 86400 - 60;

				// An hour-old player cannot collect. A day-old one can if it never collected, or
				// last collected a minute before the latest reset, but not one second after it.
				Assert.False(canCollect(Now - 3600, 0));
				Assert.True(canCollect(dayOld, 0));
				Assert.True(canCollect(dayOld, new DateTimeOffset(lastReset.AddMinutes(-1)).ToUnixTimeSeconds()));
				Assert.False(canCollect(dayOld, new DateTimeOffset(lastReset.AddSeconds(1)).ToUnixTimeSeconds()));
			}
		}

		[Fact]
		public void TheRatePopupShowsAfterTheWaitUnlessRatedOrJustDismissed()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				long wait = GameData.GamePropertyData.RateAppPopupWaitDuration;
				Func<bool, long, bool> shouldShow = (didRate, dismissed) =>
				{
					RateAppStatsInstance stats = Firebase.CoreFirebaseObject.CreateRootObject<RateAppStatsInstance>("Users/other/RateAppStats", "RateAppStats");
					stats.UpdateLocalData(new System.Collections.Generic.Dictionary<string, object> { { "DidRateApp", didRate }, { "LastPopupDismissedTime", dismissed } }, CoreFirebaseObject.UpdateTypes.Added, true);
					return stats.ShouldShowRateApp();
				};
				// Ages the launched player past the wait, and waits until its local copy agrees,
				// before the detached stats are checked.
				game.Server.Database.Set(game.UserPath + "/CreatedTime", Now - wait - 60);
				game.RunUntil(() => Player.PlayerPrivateInstance.CreatedTime < Now - wait);

				// Shown when not rated and never dismissed; hidden once rated, or when dismissed
				// only a minute inside the wait.
				Assert.True(shouldShow(false, 0));
				Assert.False(shouldShow(true, 0));
				Assert.False(shouldShow(false, Now - wait + 60));
			}
		}

		[Theory]
		[InlineData("Success", IAPResponseTypes.Success)]
		[InlineData("InvalidReceipt", IAPResponseTypes.InvalidReceipt)]
		[InlineData("ReceiptAlreadyRedeemed", IAPResponseTypes.ReceiptAlreadyRedeemed)]
		[InlineData("SomethingElse", IAPResponseTypes.Unknown)]
		[InlineData(null, IAPResponseTypes.Unknown)]
		public void TheServersIapAnswersMapToResponseTypes(string answer, IAPResponseTypes expected)
		{
			// Each known answer string maps to its own type; any other string, null included,
			// gives Unknown.
			Assert.Equal(expected, IAPServerResponse.CreateFromResponse(answer).Type);
		}
	}
}
