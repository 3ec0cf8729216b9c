/*
 * Ice generator view whose ResetView body is empty. Its init and onChanged overrides therefore act
 * as the base class does, calling ResetView after base.init and before base.onChanged.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;

using Spine.Unity;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementIceGeneratorView : ElementViewAbstract
{
	public SkeletonGraphic skeletonGraphic;

	void ResetView(ElementData elementData)
	{
	}

	public override void init(ElementData elementData, GridView gridView)
	{
		base.init(elementData, gridView);

		ResetView(elementData);
	}

	public override void onChanged(ElementData elementData)
	{
		ResetView(elementData);

		base.onChanged(elementData);
	}
}
