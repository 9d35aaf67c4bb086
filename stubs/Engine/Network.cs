// Stand-in for the game engine: WWW, and the one host-mapping helper that every HTTP request made
// in stubs/ goes through (GAME_HOSTS="host=base,host=base" sends a listed host to its base).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public static class HostMapping
	{
		public static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		/// <summary>The url with its scheme, host and port replaced by the mapped base, if the host is listed.</summary>
		public static string Resolve(string url)
		{
			Uri uri = new Uri(url);
			string setting = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? string.Empty;
			foreach (string pair in setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split(new[] { '=' }, 2);
				if (parts.Length == 2 && parts[0].Trim().Equals(uri.Host, StringComparison.OrdinalIgnoreCase))
					return parts[1].Trim().TrimEnd('/') + uri.PathAndQuery;
			}
			return url;
		}
	}

	public sealed class WWW
	{
		public WWW(string url)
		{
			this.url = url;
			HostMapping.Client.GetAsync(HostMapping.Resolve(url)).ContinueWith(task =>
			{
				string failure = null;
				byte[] body = null;
				try
				{
					HttpResponseMessage response = task.Result;
					body = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					failure = e.GetBaseException().Message;
				}
				EngineHost.Post(() =>
				{
					error = failure;
					bytes = body ?? new byte[0];
					isDone = true;
				});
			});
		}

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
