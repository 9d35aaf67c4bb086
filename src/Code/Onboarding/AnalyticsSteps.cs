using UnityEngine;
using MfUnity.Util;
namespace Code.Onboarding
{
	/// <summary>
	/// Onboarding steps reported to analytics.
	/// </summary>
	public enum AnalyticsSteps
	{
		/// <summary>
		/// Numbering starts at 1, so step values never use 0. The order is the order reported.
		/// </summary>
		FirstVideoStart = 1,
		FirstVideoComplete,
		SetNamePrompt,
		SetNameComplete,
		SecondVideoStart,
		SecondVideoComplete,
		Popup1Shown,
		Popup2Shown,
		Popup3Shown,
		OnboardingComplete
	}
}
