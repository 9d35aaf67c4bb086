using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

using MfUnity.Extensions;
using Core.Diagnostics;
#if UNITY_EDITOR
using MfUnity.Editor;
#endif

using MfUnity.UI.Set;
using MfUnity.Util;

public class InputBlockerEmpty : IInputBlocker
{
	public void BlockNextFrame ()
	{
	}
}

public class PsychSetManager : SetManager
{
	protected override IAsyncToken<GameObject> CreateSet (bool async, string setname)
	{
		var token = new AsyncToken<GameObject>();

		GameObject set = GameObject.Instantiate(Resources.Load<GameObject>("UI/Set/" + setname));

		token.Succeed(set);

		return token;
	}

	protected override IInputBlocker GetInputBlocker ()
	{
		return new InputBlockerEmpty();
	}

	protected override string GetLevelName ()
	{
		return SceneManager.GetActiveScene().name;
	}

	protected override void SatisfySetRequirements (Set set, Action onfinish)
	{
		SceneManager.LoadScene(set.RequiredScene);
		CoroutineRunner.NextFrame(() =>
		{
			if (onfinish != null)
				onfinish();
		});
	}

	protected override void UnloadSetAssets (string setname)
	{
	}

	public override void GoToSet<T> (bool popToIfExists, Action<T> onInit = null, bool ignoreInheritance = true)
	{
		Type t = typeof(T);
		if (t == typeof(HomeSet))
		{
			var set = GetSetByTypeTopmost(t, ignoreInheritance);
			if (!set)
			{
				using(AllTogether())
				{
					PopAllSets();
					OpenSet<T>(t, onInit);
				}
			}
			else if (popToIfExists)
				PopToSet<T>((T)set, onInit);
			else
				onInit.SafeInvoke((T)set);
		}
		else
			base.GoToSet<T>(popToIfExists, onInit, ignoreInheritance);
	}

	protected override void AssignCanvasSortOrders()
	{
		int planeDistance = 1000;

		// Blur Behind Popup //

		Popup blurPopup = null;

		// Temp stack store for popups since there can be multiple popups it needs to maintain order
		var popupStack = new List<Popup>();

		// Order set sort orders locally, to account for blur-behind popups
		for (int i = 0; i < this.SetStack.Count; i++)
		{
			Set set = this.SetStack[i];

			// Look for valid popups to blur behind
			if (set is Popup)
			{
				var popSet = (Popup)set;

				// Turn off previous blur panel
				if (popSet.BlurPanel)
				{
					popupStack.Clear();
					blurPopup = popSet;
					popSet.BlurPanel.SetActive(false);
				}

				// Keep track of popups while iterating through the stack
				if (blurPopup)
					popupStack.Add(popSet);
			}

			int canvasSortOrder = planeDistance;

			// Iterate through main set canvases
			for (int j = 0; j < this.SetStack[i].MainCanvases.Count; j++)
			{
				ConfigureCanvas(this.SetStack[i].MainCanvases[j]);

				// Don't increment the first canvas
				canvasSortOrder = planeDistance++;
				this.SetStack[i].MainCanvases[j].sortingOrder = canvasSortOrder;
			}
		}

		// Check previous canvases
		foreach (var pop in popupStack)
		{
			for (int j = 0; j < pop.MainCanvases.Count; j++)
			{
				this.ConfigureOverlayCanvas(pop.MainCanvases[j]);
			}
		}

		// Show blur
		if (blurPopup)
		{
			blurPopup.BlurPanel.SetActive(true);
			if (!App.Inst.BlurBehind.enabled)
				App.Inst.BlurBehind.enabled = true;
		}
		else if (App.Inst.BlurBehind.enabled)
		{
			App.Inst.BlurBehind.enabled = false;
		}
	}

	public void ConfigureOverlayCanvas(Canvas canvas)
	{
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		canvas.planeDistance = 800; // Overlay canvas needs to be in front of set canvas
		canvas.worldCamera = base.Camera;
	}
}

public class Set : MfUnity.UI.Set.Set
{
	public override bool multiTouchEnabled
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Doesn't call close immediately if returns true.
	/// Call base.Close() in your override to let Core know it can finish the close
	/// </summary>
	public override bool UseSoftClose()
	{
		return false;
	}
}
