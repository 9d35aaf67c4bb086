// Stands in for the maker's framework (MfUnity.UI.UIAnim): a UI animation that plays for its Duration
// in engine time, moving its items from their start to their end position, and calls back once at
// the end.
using System;
using UnityEngine;

namespace MfUnity.UI.UIAnim
{
	[Serializable]
	public class UIAnimItem
	{
		public GameObject AnimGameObject;
		public Transform AnimTransform;
		public string UIEffectName;
		public Vector3 AnimStartPosition;
		public Vector3 AnimEndPosition;
	}

	public class UIAnim : MonoBehaviour
	{
		public float Duration = 0.25f;
		public UIAnimItem[] Item = new UIAnimItem[0];

		private float Elapsed;
		private Action OnComplete;

		public bool IsPlaying { get; private set; }

		/// <summary>A call while playing first ends the running animation, with its callback.</summary>
		public void Animate(Action onComplete = null)
		{
			if (IsPlaying)
				OnAnimateEnd(true, true);
			foreach (UIAnimItem item in Item)
			{
				if (!string.IsNullOrEmpty(item.UIEffectName))
					CreateEffectForUIAndAttachToParent(item);
			}
			Elapsed = 0f;
			OnComplete = onComplete;
			IsPlaying = true;
			ForceLerp(0f);
		}

		/// <summary>Ends the animation now, optionally at its end position and calling back.</summary>
		public void OnAnimateEnd(bool snapToEnd, bool callBack)
		{
			IsPlaying = false;
			if (snapToEnd)
				ForceLerp(1f);
			Action onComplete = OnComplete;
			OnComplete = null;
			if (callBack && onComplete != null)
				onComplete();
		}

		public void ForceLerp(float t)
		{
			foreach (UIAnimItem item in Item)
			{
				Transform target = item.AnimTransform ?? (item.AnimGameObject ? item.AnimGameObject.transform : null);
				if (target)
					target.localPosition = Vector3.Lerp(item.AnimStartPosition, item.AnimEndPosition, t);
			}
		}

		protected virtual void CreateEffectForUIAndAttachToParent(UIAnimItem item) { }

		private void Update()
		{
			if (!IsPlaying)
				return;
			Elapsed += Time.deltaTime;
			if (Elapsed >= Duration)
				OnAnimateEnd(true, true);
			else
				ForceLerp(Elapsed / Duration);
		}
	}
}
