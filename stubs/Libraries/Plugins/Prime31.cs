// Stands in for the phone plug-ins (Prime31's EtceteraAndroid and the maker's MfPrime31 glue): the
// e-mail composer writes its fields to the log, the image size is read from the file, and the photo
// picker hands back a copy of the picture file that GAME_PHOTO names (unset: the player cancelled),
// scaled to fit the requested size.
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroid
	{
		public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
		{
			Debug.Log("E-mail composer: to " + toAddress + ", subject " + subject + ", attachment " + (attachmentFilePath ?? "none"));
		}

		public static Vector2 getImageSizeAtPath(string imagePath)
		{
			SixLabors.ImageSharp.IImageInfo info = SixLabors.ImageSharp.Image.Identify(imagePath);
			return info == null ? Vector2.zero : new Vector2(info.Width, info.Height);
		}
	}
}

namespace MfUnity.ThirdParty.MfPrime31
{
	public enum PhotoPickerTypes { Album, Camera }

	public static class MfPrime31
	{
		/// <summary>The phone leaves the game while its picker is open, and resumes it with the result.</summary>
		public static void PickPhotoAndResize(PhotoPickerTypes type, Vector2 maxSize, Action<string> onPicked, Action onCancel, bool cropToSquare)
		{
			EngineHost.ApplicationPause(true);
			string photo = Environment.GetEnvironmentVariable("GAME_PHOTO");
			string picked = null;
			if (!string.IsNullOrEmpty(photo) && File.Exists(photo))
			{
				picked = Path.Combine(Application.persistentDataPath, "picked-photo.jpg");
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(photo));
				float ratio = Math.Min(1f, Math.Min(maxSize.x / texture.width, maxSize.y / texture.height));
				MfThirdPart.wikiunity3d.TextureScale.Bilinear(texture, Math.Max(1, (int)(texture.width * ratio)), Math.Max(1, (int)(texture.height * ratio)));
				File.WriteAllBytes(picked, texture.EncodeToJPG(90));
			}
			Debug.Log("Photo picker (" + type + "): " + (picked ?? "cancelled"));
			EngineHost.Post(() =>
			{
				EngineHost.ApplicationPause(false);
				if (picked != null)
					onPicked(picked);
				else
					onCancel();
			});
		}
	}
}
