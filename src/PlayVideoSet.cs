/*
 * Plays a list of video files one after another in full screen, turning the screen to a requested
 * orientation for each video and back again afterwards, then closes the set and runs an optional
 * callback. Create opens the set and, in its open callback, starts PlayVideoQueue as a coroutine
 * named "play_video_queue" on CoroutineRunner. Every wait is frame by frame, so the queue never
 * blocks the main thread, and the back button is ignored so the queue cannot be cut short.
 */
using System;
using System.Collections;
using Core.Diagnostics;
using Core.Logging;
using MfUnity.Extensions;
using MfUnity.UI;
using UnityEngine;

public class PlayVideoSet : Set
{
	/// <summary>
	/// Number of end-of-frame yields after a movie starts, and again after each video; with 5, each
	/// video costs at least ten frame waits beyond the movie itself.
	/// </summary>
	private const int kFramesToWaitForVideoStart = 5;
	
	public static string Intro1VideoPath = UnixyPath.Combine("IntroVideo", "intro1.mp4");
	public static string Intro2VideoPath = UnixyPath.Combine("IntroVideo", "intro2.mp4");
	
	public static void Create(string[] videosPath, ScreenOrientation desiredOrientation, 
	                          FullScreenMovieControlMode controlMode, Action onComplete = null)
	{
		App.Inst.SetManager.OpenSet<PlayVideoSet>((@set) =>
		{
			CoroutineRunner.StartCoroutine("play_video_queue", @set.PlayVideoQueue(videosPath, desiredOrientation, controlMode, onComplete));
		});
	}
	
	private IEnumerator PlayVideoQueue(string[] videosPath, ScreenOrientation desiredOrientation, 
	                                   FullScreenMovieControlMode controlMode, Action onComplete)
	{
		int currVideoIndex = 0;
		while (currVideoIndex < videosPath.Length)
		{
			string videoPath = videosPath[currVideoIndex];
			
			// An orientation counts as reached only when Screen.orientation matches and the
			// resolution has the right shape (landscape needs width >= height, portrait height >=
			// width), so the loops below wait out the actual rotation. Other orientations assert
			// and fall back to the property alone.
			Func<ScreenOrientation, bool> isInCorrectOrientation = (requiredOrientation) =>
			{
				switch (requiredOrientation)
				{
					case ScreenOrientation.LandscapeLeft:
					case ScreenOrientation.LandscapeRight:
						return (Screen.orientation == requiredOrientation) && (Screen.currentResolution.width >= Screen.currentResolution.height);
						
					case ScreenOrientation.Portrait:
					case ScreenOrientation.PortraitUpsideDown:
						return (Screen.orientation == requiredOrientation) && (Screen.currentResolution.height >= Screen.currentResolution.width);
						
					default:
					{
						Assert.Never(LC.UI, "Unsupported ScreenOrientation. Orientation: {0}", requiredOrientation);
						return Screen.orientation == requiredOrientation;
					}
				}
			};
			
			// Captured per video, so the screen is restored after every video, not only at the end
			// of the queue.
			ScreenOrientation originalOrientation = Screen.orientation;
			if (desiredOrientation != originalOrientation)
			{
				Screen.orientation = desiredOrientation;
				while (!isInCorrectOrientation(desiredOrientation))
				{
					yield return null;
				}
				
				yield return new WaitForEndOfFrame();
			}
			
			
			// On a false return the video is skipped after an assert and one frame; the queue
			// moves on rather than aborting.
			if (Handheld.PlayFullScreenMovie(videoPath, Color.black, controlMode, FullScreenMovieScalingMode.AspectFit))
			{
				for (int i = 0; i < kFramesToWaitForVideoStart; ++i)
				{
					yield return new WaitForEndOfFrame();
				}				
			}
			else
			{
				Assert.Never(LC.UI, "Failed to play video as path: {0}", videoPath);
				yield return new WaitForEndOfFrame();
			}
			
			// If the orientation was changed above, Screen.orientation now holds the desired
			// value, so this restores the one captured before the video.
			if (originalOrientation != Screen.orientation)
			{
				Screen.orientation = originalOrientation;
				while (!isInCorrectOrientation(originalOrientation))
				{
					yield return null;
				}
				
				yield return new WaitForEndOfFrame();				
			}
			
			for (int i = 0; i < kFramesToWaitForVideoStart; ++i)
			{
				yield return new WaitForEndOfFrame();
			}
			
			currVideoIndex++;
		}
		
		// The set closes before onComplete runs; SafeInvoke is used because onComplete defaults to
		// null.
		CloseSet();
		onComplete.SafeInvoke();
	}
	
	public override void OnBackClicked()
	{
		// Override to prevent OnBackClicked native behavior which closes the set
	}
}
