/*
 * Nest view that shows one sprite from nestStates for each charge, refreshed after base.init and
 * before base.onChanged.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;
using strange.framework.impl;

using Spine.Unity;

public sealed class ElementNestView : ElementViewAbstract
{
	#region Inspector

	[SerializeField] public Image skin;
	[SerializeField] public Sprite[] nestStates;

	#endregion

	void ResetView(ElementData elementData)
	{
		if (skin != null)
		{
			// A charge outside 0 to Length-1, or a missing skin, leaves the current sprite as it
			// is.
			if (elementData.charge >= 0 && elementData.charge < nestStates.Length)
			{
				skin.sprite = nestStates[elementData.charge];
			}
		}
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
