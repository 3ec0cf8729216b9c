/*
 * Jelly chain view with two Spine layers. The second layer is hidden when the view is created at
 * charge 0, and it plays break when a change brings the charge to 0. On destruction the first
 * layer moves up to the parent, plays break once and is deactivated when that finishes.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;
using strange.framework.impl;

using Spine;

using Spine.Unity;

public sealed class ElementJellyChainView : ElementRetainAbstractView
{
	#region Inspector

	[SerializeField] SkeletonGraphic skeletonGraphic1;
	[SerializeField] SkeletonGraphic skeletonGraphic2;

	#endregion

	public override void init(ElementData elementData, GridView gridView)
	{
		base.init(elementData, gridView);

		if (elementData.charge == 0 && skeletonGraphic2 != null)
		{
			skeletonGraphic2.gameObject.SetActive(false);
		}
	}

	public override void onChanged(ElementData elementData)
	{
		base.onChanged(elementData);

		if (elementData.charge == 0 && skeletonGraphic2 != null)
		{
			skeletonGraphic2.AnimationState.SetAnimation(0, "break", false);
		}
	}

	public override void startDestroying()
	{
		// Moved out before base.startDestroying, so the break plays under the parent rather than
		// as part of this view.
		skeletonGraphic1.transform.SetParent(transform.parent);
		skeletonGraphic1.AnimationState.SetAnimation(0, "break", false).Complete += (TrackEntry a) => {
			skeletonGraphic1.gameObject.SetActive(false);
		};
		base.startDestroying();
	}
}
