// Stands in for the ad network's plug-in (Code.Plugins.MoPubPlugin): a banner that writes to the log,
// and a reward video that is always loaded and always counts as watched.
using System;
using UnityEngine;

namespace Code.Plugins.MoPubPlugin
{
	public class Banner
	{
		private readonly string AdUnitId;

		public Banner(string adUnitId)
		{
			AdUnitId = adUnitId;
		}

		public void Show(bool show = true)
		{
			Debug.Log("Ad banner " + AdUnitId + (show ? " shown" : " hidden"));
		}

		public void Dispose() { }
	}

	public class RewardVideo
	{
		private readonly string AdUnitId;

		public RewardVideo(string adUnitId, Action<bool> onVideoLoaded)
		{
			AdUnitId = adUnitId;
			EngineHost.Post(() =>
			{
				VideoLoaded = true;
				onVideoLoaded(true);
			});
		}

		public bool CanPlayVideo { get { return true; } }
		public bool VideoLoaded { get; private set; }

		public void Show(Action<bool> onFinished)
		{
			Debug.Log("Reward video " + AdUnitId + " played");
			EngineHost.Post(() => onFinished(true));
		}

		public void Dispose() { }
	}
}
