/*
 * Drives the game through a Harness to test the profile screen, the photo uploads and the stats
 * screen. Each step calls a screen's handler and then waits with RunUntil for the expected screen
 * or popup to reach the top of the stack. Server state is seeded and checked through
 * game.Server.Database under game.UserPath. Uploaded pictures are downloaded again and decoded to
 * check their size and pixels. The S3 endpoint, the attempt count and the photo bucket are changed
 * to force failures, and each is put back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The profile: the name, the pictures (the phone's picker hands back GAME_PHOTO) and the stats.</summary>
	public class ProfileTests
	{
		/// <summary>A 400x200 picture, red, as the player's photo.</summary>
		private static string MakePhoto(Harness game)
		{
			// The picture is a plain red 400 by 200 image, so its aspect is 2:1, which the padding
			// checks in the profile picture test depend on.
			Texture2D photo = new Texture2D(400, 200);
			for (int y = 0; y < 200; y++)
			{
				for (int x = 0; x < 400; x++)
					photo.SetPixel(x, y, new Color(1f, 0f, 0f));
			}
			// The file goes in the folder above DataDir and is named after DataDir's own folder,
			// so each harness writes its own photo file.
			string file = Path.Combine(game.DataDir, "..", Path.GetFileName(game.DataDir) + "-photo.jpg");
			// Quality 95 JPEG is lossy, so the colour checks that read pixels back use thresholds
			// such as r > 0.9 rather than exact values.
			File.WriteAllBytes(file, photo.EncodeToJPG(95));
			// GAME_PHOTO is a process-wide setting that is not cleared afterwards, so each test
			// that needs a photo calls this again.
			Environment.SetEnvironmentVariable("GAME_PHOTO", file);
			return file;
		}

		private static ProfileSet OpenProfile(Harness game)
		{
			game.TopAs<HomeSet>().OnProfileClicked();
			game.RunUntil(() => game.Top is ProfileSet);
			return (ProfileSet)game.Top;
		}

		/// <summary>Profile, add your face, then the camera: the psych face's upload.</summary>
		private static void UploadPsychFace(Harness game, ProfileSet profile)
		{
			profile.OnAddYourFaceClicked();
			game.RunUntil(() => game.Top is YourPsychFaceSet);
			((YourPsychFaceSet)game.Top).OnAddYourFaceClicked();
			game.RunUntil(() => game.Top is PhotoOptionsPopup);
			((PhotoOptionsPopup)game.Top).OnCameraClicked();
			game.RunUntil(() => Player.Profile.PsychFacePicture != null);
		}

		private static Texture2D Uploaded(string url)
		{
			// The 2 by 2 size is only a placeholder, because LoadImage resizes the texture to the
			// decoded image. .Result blocks until the download finishes.
			Texture2D texture = new Texture2D(2, 2);
			using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
				texture.LoadImage(client.GetByteArrayAsync(url).Result);
			return texture;
		}

		[Fact]
		public void TheNameIsSavedUnlessEmptyOrTooLongAndIsNeededToLeave()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				// The name is cleared on the server before the screen opens, and the test then
				// waits for the local profile to show no name.
				game.Server.Database.Set(game.UserPath + "/Profile/Name", null);
				ProfileSet profile = OpenProfile(game);
				game.RunUntil(() => Player.Profile.Name == null);
				profile.InputField.text = string.Empty;

				// "ThirteenChars" has 13 characters, one over the limit, while "Twelve Chars"
				// below has exactly 12 and is accepted.
				foreach (string[] nameAndWarning in new[]
				{
					new[] { string.Empty, "profile_ui__invalid_name_error" },
					new[] { "ThirteenChars", "Names can be at most 12 characters long." },
				})
				{
					profile.InputField.text = nameAndWarning[0];
					profile.OnNameEndEdit();
					game.RunUntil(() => game.Top is WarningPopup);
					Assert.Equal(nameAndWarning[1], ((WarningPopup)game.Top).MessageText.text);
					((WarningPopup)game.Top).OnOkClicked();
					game.RunUntil(() => game.Top is ProfileSet);
				}
				// With no valid name, Back shows the empty-name warning instead of leaving, and
				// the server still has no name.
				profile.OnBackClicked();
				game.RunUntil(() => game.Top is WarningPopup);
				Assert.Equal("profile_ui__invalid_name_error", ((WarningPopup)game.Top).MessageText.text);
				((WarningPopup)game.Top).OnOkClicked();
				Assert.Null(game.Server.Database.Get(game.UserPath + "/Profile/Name"));

				game.RunUntil(() => game.Top is ProfileSet);
				// The field is emptied first so that Type starts from an empty string.
				profile.InputField.text = string.Empty;
				profile.InputField.Type("Twelve Chars");
				profile.OnNameEndEdit();
				game.RunUntil(() => Player.Profile.Name == "Twelve Chars");
				Assert.Equal("Twelve Chars", (string)game.Server.Database.Get(game.UserPath + "/Profile/Name"));
				profile.OnBackClicked();
				game.RunUntil(() => game.Top is HomeSet);
			}
		}

		[Fact]
		public void TheProfilePictureIsPaddedToASquareScaledAndUploaded()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				MakePhoto(game);
				ProfileSet profile = OpenProfile(game);
				profile.OnIconClicked();
				game.RunUntil(() => game.Top is PhotoOptionsPopup);

				((PhotoOptionsPopup)game.Top).OnAlbumClicked();

				game.RunUntil(() => Player.Profile.ProfilePicture != null);
				// The URL is expected to combine the S3 endpoint, the player-photos bucket path,
				// the player ID and a versionId query.
				Assert.StartsWith(Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3") + "/player-photos/photos/Live/" + Player.PlayerID + ".jpg?versionId=", Player.Profile.ProfilePicture);
				Texture2D uploaded = Uploaded(Player.Profile.ProfilePicture);
				// 400 by 200 padded to a 400 by 400 square and scaled to 184 puts the photo in
				// rows 46 to 138. Row 5 is in the white band and row 92 is in the red middle.
				Assert.Equal(184, uploaded.width);
				Assert.Equal(184, uploaded.height);
				Color padding = uploaded.GetPixel(92, 5);
				Color photo = uploaded.GetPixel(92, 92);
				Assert.True(padding.r > 0.9f && padding.g > 0.9f && padding.b > 0.9f, "white padding above and below: " + padding);
				Assert.True(photo.r > 0.9f && photo.g < 0.1f && photo.b < 0.1f, "the photo in the middle: " + photo);
				// The profile screen's image must also switch to the new 184-wide picture.
				game.RunUntil(() => profile.Image.sprite != null && profile.Image.sprite.texture.width == 184);

				game.RunUntil(() => game.Top is ProfileSet);
				// Uploading a psych face afterwards must leave the profile picture unchanged: the
				// psych face stays 400 wide and the profile picture stays 184.
				UploadPsychFace(game, profile);
				Assert.Equal(400, Uploaded(Player.Profile.PsychFacePicture).width);
				Assert.Equal(184, Uploaded(Player.Profile.ProfilePicture).width);
			}
		}

		[Fact]
		public void ThePsychFaceIsUploadedAsItIsAndAFailedUploadSaysSo()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				MakePhoto(game);
				UploadPsychFace(game, OpenProfile(game));
				Texture2D uploaded = Uploaded(Player.Profile.PsychFacePicture);
				// The psych face keeps the photo's own 400 by 200 size, with no padding or
				// scaling.
				Assert.Equal(400, uploaded.width);
				Assert.Equal(200, uploaded.height);

				// Starts and ends on the profile screen and returns the warning text, so it can
				// run once for each failure case.
				Func<string> failedUpload = () =>
				{
					game.RunUntil(() => game.Top is ProfileSet);
					((ProfileSet)game.Top).OnIconClicked();
					game.RunUntil(() => game.Top is PhotoOptionsPopup);
					((PhotoOptionsPopup)game.Top).OnAlbumClicked();
					game.RunUntil(() => game.Top is WarningPopup);
					string message = ((WarningPopup)game.Top).MessageText.text;
					((WarningPopup)game.Top).OnOkClicked();
					game.RunUntil(() => game.Top is ProfileSet);
					return message;
				};
				string server = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3");
				// Nothing listens on port 1, and one attempt makes the upload fail without
				// retries.
				Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:1");
				Environment.SetEnvironmentVariable("AWS_MAX_ATTEMPTS", "1");
				try
				{
					Assert.Equal("Failed to upload photo.", failedUpload());
				}
				finally
				{
					Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", server);
					Environment.SetEnvironmentVariable("AWS_MAX_ATTEMPTS", null);
				}
				// A failed upload leaves the profile picture unset.
				Assert.Null(Player.Profile.ProfilePicture);

				string bucket = GameData.GamePropertyData.S3PhotoBucket;
				Action<string> setBucket = value =>
				{
					// The bucket is written to the static-data GameProperties table, then
					// GamePropertyData is reloaded so the game reads the new value.
					using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(GameData.StaticData.DatabasePath))
						db.Execute("UPDATE GameProperties SET Value = ? WHERE Name = ?", value, "S3PhotoBucket");
					using (SQLite4Unity3d.SQLiteConnection db = new SQLite4Unity3d.SQLiteConnection(GameData.StaticData.DatabasePath))
						GameData.GamePropertyData.InitializeData(db);
				};
				// An empty bucket gives a different message from a network failure.
				setBucket(string.Empty);
				try
				{
					Assert.Equal("Cannot upload photos at this time.", failedUpload());
				}
				finally
				{
					setBucket(bucket);
				}
			}
		}

		[Fact]
		public void TheStatsListThePlayersPsychedAndRowsCanBeDeleted()
		{
			using (Harness game = new Harness())
			{
				game.LaunchReturningPlayer();
				foreach (string other in new[] { "p1", "p2", "p3" })
					game.Server.Database.Set("Users/" + other + "/Profile", new JsonObject { ["PlayerId"] = other, ["Name"] = "Name of " + other });
				// p2 has a count of 0, and the expected rows leave p2 out.
				game.Server.Database.Set(game.UserPath + "/History", new JsonObject { ["TotalCorrectAnswers"] = 7L, ["PlayersPsyched"] = new JsonObject { ["p1"] = 3L, ["p2"] = 0L, ["p3"] = 1L } });
				OpenProfile(game).OnStatsClicked();
				game.RunUntil(() => game.Top is PlayerStatsSet);
				PlayerStatsSet stats = (PlayerStatsSet)game.Top;
				game.RunUntil(() => stats.TotalCorrectAnswersText.text == "7");
				Func<string[]> rows = () => stats.PsychedPlayersAnchor.GetComponentsInChildren<PlayerItem>().Select(p => p.NameText.text + " " + p.TotalText.text).ToArray();
				game.RunUntil(() => rows().SequenceEqual(new[] { "Name of p1 3", "Name of p3 1" }));

				// Deleting a row sets its count on the server to 0 rather than removing the entry.
				stats.OnDeleteRecord(Player.PlayerPrivateInstance.History.GetOtherPlayerProfile("p1"));
				game.RunUntil(() => rows().SequenceEqual(new[] { "Name of p3 1" }));
				Assert.Equal(0L, (long)game.Server.Database.Get(game.UserPath + "/History/PlayersPsyched/p1"));

				// Delete all removes the whole PlayersPsyched node but keeps TotalCorrectAnswers
				// at 7.
				stats.OnDeleteAllClicked();
				game.RunUntil(() => rows().Length == 0);
				Assert.Null(game.Server.Database.Get(game.UserPath + "/History/PlayersPsyched"));
				Assert.Equal(7L, (long)game.Server.Database.Get(game.UserPath + "/History/TotalCorrectAnswers"));
			}
		}
	}
}
