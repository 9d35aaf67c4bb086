/*
 * Plays an array of UIAnims as a timed group: Animate builds a queue of indices, sequential or
 * shuffled, and Update walks it frame by frame, waiting StartDelay before the first, IntervalDelay
 * between the rest and FinishDelay after the last before looping or stopping. NextAnimIndex is the
 * shared cursor, with -1 meaning idle. An optional LoadingPopup blocks input while the group runs
 * and is closed when it exits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MfUnity.Extensions;
using MfUnity.UI.UIAnim;
using Core.Diagnostics;
using Core.Logging;

/// <summary>
/// Manager class that allows for several differnt ways of AnimStyle of UIAnimations.
/// Will provide callbacks via delegate as it plays through its UIAnimations.
/// </summary>
public class UIAnimGroup : MonoBehaviour
{
	public enum AnimType {
		Sequential,
		Random
	}

	public enum WaitType {
		DontWait,
		WaitToFinishEach
	}

	public bool BlockInputDuringAnimation = false;
	public bool IsLooping = false;

	public AnimType AnimStyle = AnimType.Sequential;
	public WaitType WaitStyle = WaitType.DontWait;

	public float StartDelay = 0;
	public float IntervalDelay = 0;
	public float FinishDelay = 0;

	public UIAnim[] UIAnims = null;

	[NonSerialized]
	public bool IsCompleted;

	private int[] QueuedAnimIndeces = null;

	private int NextAnimIndex = -1;

	private float AnimTime = 0;

	private LoadingPopup BlockInputPopup = null;

	private System.Action<UIAnim> OnUIAnimPlayed = null;

	/// <summary>
	/// Reflects only whether some UIAnim is playing right now, so it reads false during delays even
	/// while the group is still running.
	/// </summary>
	public bool IsPlaying
	{
		get
		{
			if (this.UIAnims != null)
			{
				for (int i = 0; i < this.UIAnims.Length; i++)
				{
					if (UIAnims[i].IsPlaying)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	void OnDisable()
	{
		// A looping group keeps its cursor when disabled and resumes on re-enable; a one-shot run
		// is ended and its input blocker closed.
		if (this.NextAnimIndex >= 0 && !IsLooping)
		{
			this.ExitAnim();
		}
	}

	/// <summary>
	/// Sets the UI anims. This is set from a set manger when we need to swap out the animations
	/// </summary>
	public void SetUIAnims(UIAnim[] anims)
	{
		this.UIAnims = anims;
	}

	public void Animate(Action<UIAnim> onUIAnimPlayed = null, int startIndex = 0, int numberToAnimate = 0)
	{
		Animate(AnimStyle, onUIAnimPlayed, startIndex, numberToAnimate);
	}

	public void Animate(AnimType animStyle, Action<UIAnim> onUIAnimPlayed = null, int startIndex = 0, int numberToAnimate = 0)
	{
		if (UIAnims == null)
		{
			Assert.Never("Tried to animate a UIAnimGroup that does not have any UIAnims");
			return;
		}
		if (this.IsPlaying)
		{
			// A running anim is ended before its queue is rebuilt.
			foreach (var uiAnim in this.UIAnims)
			{
				if (uiAnim.IsPlaying)
					uiAnim.OnAnimateEnd(true, true);
			}
		}

		this.OnUIAnimPlayed = onUIAnimPlayed;

		// numberToAnimate 0 means all UIAnims from startIndex. In Random mode, more than
		// UIAnims.Length minus startIndex overruns the shuffled list.
		this.QueuedAnimIndeces = new int[numberToAnimate == 0 ? UIAnims.Length - startIndex : numberToAnimate];

		this.AnimStyle = animStyle;

		this.AnimTime = 0;

		if (animStyle == AnimType.Random)
		{
			List<int> queuedIndeces = new List<int>();
			for (int i = startIndex; i < UIAnims.Length; i++)
			{
				// Inserting each index at a random position builds a shuffled list of startIndex
				// through the last index.
				queuedIndeces.Insert(UnityEngine.Random.Range(0, queuedIndeces.Count + 1), i);
			}

			for (int i = 0; i < QueuedAnimIndeces.Length; i++)
			{
				QueuedAnimIndeces[i] = queuedIndeces[i];
			}
		}
		else
		{
			for (int i = 0; i < QueuedAnimIndeces.Length; i++)
			{
				// Clamping repeats the last anim when numberToAnimate exceeds what remains: 3
				// anims, startIndex 1, numberToAnimate 4 gives 1, 2, 2, 2.
				QueuedAnimIndeces[i] = Mathf.Clamp(startIndex + i, 0, UIAnims.Length - 1);
			}
		}

		this.NextAnimIndex = 0;

		if (BlockInputDuringAnimation == true)
		{
			// A blocker left from an earlier run is reused instead of stacking a second one.
			if (!BlockInputPopup)
			{
				this.BlockInputPopup = LoadingPopup.Create(22.0f);
			}
		}
		else if (BlockInputPopup)
		{
			BlockInputPopup.Close();
			BlockInputPopup = null;
		}
	}

	void Update()
	{
		if (this.NextAnimIndex >= 0)
		{
			if (this.NextAnimIndex < this.QueuedAnimIndeces.Length)
			{
				// Returning before time is added makes the interval count from when the previous
				// anim finished, not when it started.
				if (this.GetCurrentUIAnim().IsPlaying && this.WaitStyle == WaitType.WaitToFinishEach)
				{
					return;
				}

				this.AnimTime += Time.deltaTime;

				if ((this.NextAnimIndex == 0 && AnimTime >= this.StartDelay) ||
					(this.NextAnimIndex > 0 && AnimTime >= this.IntervalDelay))
				{
					this.PlayNextUIAnim();
				}
			}
			else
			{
				this.AnimTime += Time.deltaTime;

				if (this.AnimTime >= this.FinishDelay)
				{
					if (IsLooping == true)
					{
						// A loop restarts at once with the same queue, skipping StartDelay and
						// without reshuffling.
						this.NextAnimIndex = 0;
						this.PlayNextUIAnim();
					}
					else
					{
						this.ExitAnim();
					}
					return;
				}
			}
		}
	}

	private void PlayNextUIAnim()
	{
		var uiAnim = GetCurrentUIAnim();

		this.AnimTime = 0;

		//We may hit this condition from an abort
		if (this.WaitStyle == WaitType.WaitToFinishEach)
		{
			// In WaitToFinishEach the cursor moves only from the anim's completion callback;
			// otherwise it moves right away.
			uiAnim.Animate(AdvanceAnimIndex);
		}
		else
		{
			uiAnim.Animate( null );
			AdvanceAnimIndex();
		}

		this.OnUIAnimPlayed.SafeInvoke(uiAnim);
	}

	private UIAnim GetCurrentUIAnim()
	{
		int uiAnimIndex = 0;
		if (this.QueuedAnimIndeces.IsValidIndex(this.NextAnimIndex))
			uiAnimIndex = this.QueuedAnimIndeces[this.NextAnimIndex];
		else
			Assert.Never(LC.UI, "Invalid NextAnimIndex: {0} in object: {1}. QueuedAnimIndeces.Length: {2}", this.NextAnimIndex, name, this.QueuedAnimIndeces.Length );

		var uiAnim = UIAnims.GetOrDefault(uiAnimIndex);
		Assert.IsNotNull(uiAnim, LC.UI, "Invalid queuedAnimIndex: {0} in object: {1}. QueuedAnimIndeces.Length: {2}, UIAnims.Length: {3}", this.NextAnimIndex, name, this.QueuedAnimIndeces.Length, UIAnims.Length );
		return uiAnim;
	}

	private void AdvanceAnimIndex()
	{
		this.NextAnimIndex++;
	}

	private void ExitAnim()
	{
		this.AnimTime = 0;
		this.NextAnimIndex = -1;

		if (BlockInputPopup)
		{
			BlockInputPopup.Close();
			BlockInputPopup = null;
		}
	}

	public void AbortAnim()
	{
		// Ends any UIAnim still playing, then clears the cursor and blocker so Update stops.
		foreach (var uiAnim in this.UIAnims)
		{
			if (uiAnim.IsPlaying)
				uiAnim.OnAnimateEnd(true, true);
		}

		this.ExitAnim();
	}
}
