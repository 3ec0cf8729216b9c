/*
 * Flower whose charge is its list of remaining color petals, one per color, removed by hits from
 * elements of that color. Because SetCharge does nothing, only resist changes the count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementColorFlower : ElementResistibleAbstract
{
	public ElementColorFlower() : base(ElementType.COLOR_FLOWER)
	{
		ColorPetals = new List<ElementColor>();
	}

	[Inject(ElementType.COLOR_FLOWER)]
	public override IPool elementPool { get; set; }

	public List<ElementColor> ColorPetals { get; private set; }

	[Inject]
	public ElementCreator elementCreator { get; set; }

	public override int GetCharge()
	{
		return ColorPetals.Count;
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		initCharge(elementCreator.ELEMENT_COLORS_MAX);
	}

	public override ElementDescriptor Descriptor
	{
		get { return new ElementDescriptor(Type); }
	}

	protected override void SetCharge(int newCharge)
	{
	}

	public override void initCharge(int charge)
	{
		// Clamped to 0..ELEMENT_COLORS_MAX; for example, a request of -3 leaves no petals.
		int max = Math.Max(0, Math.Min(charge, elementCreator.ELEMENT_COLORS_MAX));
		MaxCharge = max;

		ColorPetals.Clear();
		// Walks enum values upward from 0 and stops at the first undefined value, so a gap in the
		// enum ends the fill early.
		for (int i = 0; ColorPetals.Count() < max && Enum.IsDefined(typeof(ElementColor), i); i++)
		{
			ElementColor color = (ElementColor)i;
			if (color != ElementColor.NONE && !ColorPetals.Contains(color))
			{
				ColorPetals.Add(color);
			}
		}
	}

	protected override bool resist(IElement activator)
	{
		var ret = true;
		var colored = activator as IElementColorable;
		if (colored != null)
		{
			var color = colored.Color;
			var retain = ColorPetals.Remove(color);
			if (retain)
			{
				// Remaining petals trigger a change animation carrying the removed color, plus a
				// score; only the last petal falls through to the base resist. Unknown colors and
				// non-colored activators leave the flower unchanged and still return true.
				if (ColorPetals.Count > 0)
				{
					Status = ElementStatus.CHANGING;
					activeElementList.Retain(this);
					var data = toElementData();
					data.option = new ElementDescriptor(data.type, (int)color, 0);
					viewInterface.onElementChanged(data);
					scoreMeter.score(this);
				}
				else
				{
					ret = base.resist(activator);
				}
			}
		}
		return ret;
	}
}
