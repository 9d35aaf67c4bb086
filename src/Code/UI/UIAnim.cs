using UnityEngine;
using MfUnity.UI.UIAnim;
namespace Code.UI
{
	/// <summary>
	/// Used to play effects attached to UI objects, like a UI anim.
	/// This hides details we don't want the UI people dealing with.
	/// </summary>
	public class UIAnim : MfUnity.UI.UIAnim.UIAnim
	{
		protected override void CreateEffectForUIAndAttachToParent (UIAnimItem obj)
		{
			// Effects are created through ResourceCache and parented to the anim item's transform.
			ResourceCache.Inst.CreateEffectAndAttachToParent(obj.UIEffectName, obj.AnimTransform, true);
		}
	}
}
