/*
 * Flower view with one image for each petal colour plus a back image. Each model change brings the
 * petal for the current colour to the top of its siblings, so it draws over the others; colours
 * without a petal fall back to the back image. While the water cover is shown, all seven images
 * sit under the mask, and they move back afterwards.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementFlowerColorView : ElementViewAbstract
{
	#region Inspector

	[SerializeField] public GameObject BackImage;
	[SerializeField] public GameObject RedPetal;
	[SerializeField] public GameObject BluePetal;
	[SerializeField] public GameObject OrangePetal;
	[SerializeField] public GameObject PurplePetal;
	[SerializeField] public GameObject GreenPetal;
	[SerializeField] public GameObject YellowPetal;

	#endregion

	/// <summary>
	/// Scale applied in init; it enlarges the flower by 10% in x and y and leaves z unchanged.
	/// </summary>
	Vector3 myScale = new Vector3(1.1f, 1.1f, 1f);

	public override void init(ElementData elementData, GridView gridView)
	{
		base.init(elementData, gridView);

		transform.localScale = myScale;
	}

	public override void onChanged(ElementData elementData)
	{
		ElementDescriptor desc = elementData.option;
		ElementColor color = (ElementColor)desc.color;
		// The petal is reordered before the base class handles the change.
		decolorize(color);

		base.onChanged(elementData);
	}

	public void decolorize(ElementColor color)
	{
		Image image = getPetalImage(color);
		if (image != null)
		{
			// The last sibling renders last in a UI hierarchy, so this petal covers the others.
			image.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Returns null when the chosen object is null or has no Image component.
	/// </summary>
	Image getPetalImage(ElementColor color = ElementColor.NONE)
	{
		Image image = null;

		GameObject petal = getPetal(color);
		if (petal != null)
		{
			image = petal.GetComponent<Image>();
		}

		return image;
	}
	GameObject getPetal(ElementColor color = ElementColor.NONE)
	{
		GameObject petal = null;

		switch (color)
		{
		case ElementColor.RED:
			petal = RedPetal;
			break;
		case ElementColor.BLUE:
			petal = BluePetal;
			break;
		case ElementColor.ORANGE:
			petal = OrangePetal;
			break;
		case ElementColor.PURPLE:
			petal = PurplePetal;
			break;
		case ElementColor.GREEN:
			petal = GreenPetal;
			break;
		case ElementColor.YELLOW:
			petal = YellowPetal;
			break;
		case ElementColor.NONE:
		default:
			// NONE and any colour not listed above both resolve to the back image.
			petal = BackImage;
			break;
		}

		return petal;
	}

	protected override void showWaterCover()
	{
		base.showWaterCover();

		if (WaterCoverMask != null)
		{
			// Each call puts the moved image in front of the earlier ones, so the mask ends up
			// ordered Yellow, Green, Purple, Orange, Blue, Red, Back, followed by its own earlier
			// children.
			BackImage.transform.SetParent(WaterCoverMask.transform);
			BackImage.transform.SetAsFirstSibling();
			RedPetal.transform.SetParent(WaterCoverMask.transform);
			RedPetal.transform.SetAsFirstSibling();
			BluePetal.transform.SetParent(WaterCoverMask.transform);
			BluePetal.transform.SetAsFirstSibling();
			OrangePetal.transform.SetParent(WaterCoverMask.transform);
			OrangePetal.transform.SetAsFirstSibling();
			PurplePetal.transform.SetParent(WaterCoverMask.transform);
			PurplePetal.transform.SetAsFirstSibling();
			GreenPetal.transform.SetParent(WaterCoverMask.transform);
			GreenPetal.transform.SetAsFirstSibling();
			YellowPetal.transform.SetParent(WaterCoverMask.transform);
			YellowPetal.transform.SetAsFirstSibling();
		}
	}

	protected override void hideWaterCover()
	{
		base.hideWaterCover();

		if (WaterCoverMask != null)
		{
			// Same reversal as in showWaterCover, which leaves the seven images, Yellow first,
			// ahead of this view's other children.
			BackImage.transform.SetParent(transform);
			BackImage.transform.SetAsFirstSibling();
			RedPetal.transform.SetParent(transform);
			RedPetal.transform.SetAsFirstSibling();
			BluePetal.transform.SetParent(transform);
			BluePetal.transform.SetAsFirstSibling();
			OrangePetal.transform.SetParent(transform);
			OrangePetal.transform.SetAsFirstSibling();
			PurplePetal.transform.SetParent(transform);
			PurplePetal.transform.SetAsFirstSibling();
			GreenPetal.transform.SetParent(transform);
			GreenPetal.transform.SetAsFirstSibling();
			YellowPetal.transform.SetParent(transform);
			YellowPetal.transform.SetAsFirstSibling();
		}
	}
}
