// Stands in for the maker's glue over the AWS SDK (MfUnity.ThirdParty.MfAmazon): uploads through the
// real AWSSDK.S3 package, whose own setting AWS_ENDPOINT_URL_S3 points it at the server stand-in,
// and calls back on the engine's frame.
using System;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;
using UnityEngine;

namespace MfUnity.ThirdParty.MfAmazon
{
	public static class MfAmazon
	{
		/// <summary>The SDK needs nothing more here: its callbacks are brought to the engine's frame per call.</summary>
		public static void Initialize()
		{
			Debug.Log("AWS SDK ready");
		}
	}

	public class MfAmazonS3 : IDisposable
	{
		private readonly AmazonS3Client Client;
		private readonly string Bucket;

		public MfAmazonS3(AmazonS3Client client, string bucket)
		{
			Client = client;
			Bucket = bucket;
		}

		public void UploadFile(Stream stream, string key, Action<PutObjectResponse> onSuccess, Action onFailure)
		{
			PutObjectRequest request = new PutObjectRequest { BucketName = Bucket, Key = key, InputStream = stream, AutoCloseStream = true };
			Client.PutObjectAsync(request).ContinueWith(task =>
			{
				if (task.Exception != null)
					Debug.LogWarning("S3 upload of " + key + " failed: " + task.Exception.GetBaseException().Message);
				EngineHost.Post(() =>
				{
					if (task.Exception == null)
						onSuccess(task.Result);
					else
						onFailure();
				});
			});
		}

		/// <summary>The object's address at the client's endpoint.</summary>
		public string GenerateURL(string key, string versionId)
		{
			string endpoint = (Client.Config.ServiceURL ?? "https://s3.amazonaws.com").TrimEnd('/');
			return endpoint + "/" + Bucket + "/" + key + "?versionId=" + Uri.EscapeDataString(versionId ?? string.Empty);
		}

		/// <summary>An upload in flight goes on; its callbacks still come.</summary>
		public void Dispose() { }
	}
}
