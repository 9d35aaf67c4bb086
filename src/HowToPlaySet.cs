using MfUnity.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rules, in three pages of header and text, and the intro videos; back closes it.
/// </summary>
public class HowToPlaySet : Set
{
	public Text TitleText;
	public Text[] HeaderTexts;
	public Text[] BodyTexts;
	public Text WatchVideoText;

	protected override void Initialize()
	{
		base.Initialize();
		TitleText.text = Loc.Get("how_to_play_ui__how_to_play");
		for (int i = 0; i < HeaderTexts.Length; i++)
		{
			// The keys are numbered from 01.
			HeaderTexts[i].text = Loc.Get("how_to_play_ui__header_" + (i + 1).ToString("00"));
			BodyTexts[i].text = Loc.Get("how_to_play_ui__how_to_play_" + (i + 1).ToString("00"));
		}
		WatchVideoText.text = Loc.Get("how_to_play_ui__watch_video");
	}

	public void OnWatchVideoClicked()
	{
		PlayVideoSet.Create(new[] { PlayVideoSet.Intro1VideoPath, PlayVideoSet.Intro2VideoPath }, ScreenOrientation.LandscapeLeft, FullScreenMovieControlMode.CancelOnInput);
	}
}
