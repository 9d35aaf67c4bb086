/*
 * Launches a fresh Harness in each test to check that a new player reaches home, and that failures
 * during start lead to the right popup. Failures come from mapping a host to a port where nothing
 * listens, or from clearing the server's Settings. The failure tests then check the popup text,
 * and where logging in leaves the stack.
 */
using System;
using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void ANewPlayerReachesTheHomeScreenWithTheDecksOfTheStaticData()
		{
			using (Harness game = new Harness())
			{
				game.Launch();
				// The wait looks for a HomeSet anywhere in the stack, not only at the top.
				game.RunUntil(() => App.Inst.SetManager.GetSetByTypeTopmost<HomeSet>() != null);
				HomeSet home = App.Inst.SetManager.GetSetByTypeTopmost<HomeSet>();

				string[] owned = home.OwnedDeckAnchor.GetComponentsInChildren<DeckButton>().Select(b => b.Deck.RowName).ToArray();
				string[] toBuy = home.BuyDeckAnchor.GetComponentsInChildren<DeckButton>().Select(b => b.Deck.RowName).ToArray();
				// Owned and for-sale decks are both compared in the order of their buttons under
				// each anchor.
				Assert.Equal(new[] { "wordup", "fact", "name", "animals" }, owned);
				Assert.Equal(new[] { "wordupswitch", "proverbs", "poetry", "law" }, toBuy);
				// The button shows the localization key itself.
				Assert.Equal("deck_names__wordup", home.OwnedDeckAnchor.GetChild(0).GetComponent<DeckButton>().Text.text);
				Assert.Equal("0", home.CointsCountText.text);
			}
		}

		[Fact]
		public void AFailedStaticDataDownloadShowsTheLoginFailurePopup()
		{
			using (Harness game = new Harness())
			{
				// Nothing listens on port 1, so the download fails as with no connection.
				game.MapHost("data.example", "http://127.0.0.1:1");
				game.Launch();
				game.RunUntil(() => game.Top is WarningPopup);

				Assert.StartsWith("Static data download failed:", game.TopAs<WarningPopup>().MessageText.text);
				// SetStack[0] is the bottom of the stack, so the login screen stays beneath the
				// popup.
				Assert.IsType<LoginScreenSet>(App.Inst.SetManager.SetStack[0]);
			}
		}

		[Fact]
		public void AFailedSettingsReadShowsTheLoginFailurePopup()
		{
			using (Harness game = new Harness())
			{
				game.Server.Database.Set("Settings", null);
				game.Launch();
				game.RunUntil(() => game.Top is WarningPopup);

				Assert.Equal("error_messages__static_data_failed", game.TopAs<WarningPopup>().MessageText.text);
				Assert.IsType<LoginScreenSet>(App.Inst.SetManager.SetStack[0]);
			}
		}

		[Fact]
		public void AnUnhandledNetworkErrorShowsTheServerErrorPopupWhoseBackLogsInAgain()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				string playerId = Player.PlayerID;
				// Saved so the host mapping can be undone by restoring GAME_HOSTS.
				string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
				// The database does not answer: the listener reads of the player's data and the settings fail.
				game.MapHost("game-database.example", "http://127.0.0.1:1");
				game.RunUntil(() => game.Top is ServerErrorPopup);
				game.RunFrames(20);
				Environment.SetEnvironmentVariable("GAME_HOSTS", hosts);
				// The reads already sent to the silent server end while the popup is open.
				game.RunFrames(20);

				Assert.Equal("general_error", game.TopAs<ServerErrorPopup>().BodyText.text);
				// Several failing reads must still open only one server error popup.
				Assert.Single(App.Inst.SetManager.SetStack.OfType<ServerErrorPopup>());
				game.Top.OnBackClicked();
				game.RunUntil(() => game.Top is LoginScreenSet);
				// Back logs in again and returns home as the same player.
				game.RunUntil(() => game.Top is HomeSet);
				Assert.Equal(playerId, Player.PlayerID);
			}
		}
	}
}
