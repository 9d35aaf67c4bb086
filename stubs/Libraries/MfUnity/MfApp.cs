// Stands in for the maker's framework (MfUnity): the base of the game's first scene object, with the
// clock and the engine's main thread.
using System;
using UnityEngine;

namespace MfUnity
{
	public class MfApp : MonoBehaviour
	{
		public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static MfApp Inst { get; private set; }

		protected virtual void Awake()
		{
			Inst = this;
		}

		public double EpochTimeInSeconds()
		{
			return (DateTime.UtcNow - Epoch).TotalSeconds;
		}

		public DateTime EpochTimeAsDateTime()
		{
			return DateTime.UtcNow;
		}

		public string GetBundleVersion()
		{
			return Game.Settings.AppSettings.BundleVersion;
		}

		/// <summary>Runs the action on the engine's frame; safe from any thread.</summary>
		public void PerformActionOnMainThread(Action action)
		{
			EngineHost.Post(action);
		}
	}
}
