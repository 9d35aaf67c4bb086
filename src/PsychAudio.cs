/*
 * One lazily made instance plays each named clip through a single AudioSource. That source is
 * created on the first play, and again if it has been destroyed. Both volumes are read from
 * PlayerPrefs on each use and are 1 until set.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects at the effects volume; both volumes are kept in PlayerPrefs.
/// </summary>
public class PsychAudio
{
	private static PsychAudio _Inst;

	public static PsychAudio Inst { get { return _Inst ?? (_Inst = new PsychAudio()); } }

	private AudioSource Source;

	public float BackGroundVolume
	{
		get { return PlayerPrefs.GetFloat("BackGroundVolume", 1f); }
		set { PlayerPrefs.SetFloat("BackGroundVolume", value); }
	}

	public float SFXVolume
	{
		get { return PlayerPrefs.GetFloat("SFXVolume", 1f); }
		set { PlayerPrefs.SetFloat("SFXVolume", value); }
	}

	public void PlayOnce(string clip)
	{
		if (!Source)
		{
			Source = new GameObject("[PsychAudio]").AddComponent<AudioSource>();
		}
		// A clip missing under Resources/Audio becomes a blank one-sample clip with the same name,
		// so the play still goes ahead.
		AudioClip audioClip = Resources.Load<AudioClip>(UnixyPath.Combine("Audio", clip)) ?? AudioClip.Create(clip, 1, 1, 44100, false);
		if (SFXVolume > 0)
		{
			Source.PlayOneShot(audioClip, SFXVolume);
		}
	}
}
