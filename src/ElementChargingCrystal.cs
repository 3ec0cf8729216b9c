/*
 * Colored, movable crystal with one charge that triggers a square booster once drained. While it
 * is idle and not retained, hits from boosters or from matches of its own color call resist. With
 * charge left the base resist runs; with none, the crystal retains itself and activates the square
 * booster with itself as the source. When that booster later hits the retained crystal, it
 * releases and clears, subject to the mechanic's canClear.
 */
using System.Linq;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementChargingCrystal : ElementChargeableAbstract, IElementColorable, IElementMovable
{
	private const byte MAX_CHARGE = 1;

	public ElementChargingCrystal()
		: base(ElementType.CHARGING_CRYSTAL, MAX_CHARGE)
	{
	}

	[Inject(ElementType.CHARGING_CRYSTAL)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicChargingCrystal mechanic { get; set; }

	[Inject(BoosterType.NONE)]
	public BoosterCommand boosterCommand { get; set; }

	[Inject(BoosterType.SQUARE)]
	public IElement boosterSquare { get; set; }

	public ElementColor Color { get; set; }

	public override ElementDescriptor Descriptor
	{
		get { return new ElementDescriptor(Type, (int)Color, GetCharge()); }
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		Color = ElementColor.NONE;
	}

	public override bool clear(bool visible = true)
	{
		var ret = false;

		if (mechanic.canClear(this))
		{
			ret = base.clear(visible);
		}

		return ret;
	}

	public override void clearOut()
	{
		mechanic.clear(this);
		base.clearOut();
	}

	protected override bool resist(IElement activator = null)
	{
		var ret = true;
		if (GetCharge() > 0)
		{
			ret = base.resist(activator);
		}
		else
		{
			// Retaining first makes the booster's later hit take the release-and-clear branch in
			// onHit.
			retain();
			boosterCommand.activate(boosterSquare as IBoostable, this);
			ret = false;
		}
		return ret;
	}

	public override bool onHit(object sender)
	{
		var ret = false;
		if (Status == ElementStatus.IDLE)
		{
			if (!Retain)
			{
				if (sender is IBoostable)
				{
					resist();
					ret = true;
				}
				else if (sender is ElementMatches)
				{
					var matches = sender as ElementMatches;
					// Only the first matched element's color is compared; if that element is not
					// colorable, the hit is ignored.
					var color = matches.ElementAt(0) as IElementColorable;
					if (color != null && color.Color == Color)
					{
						resist();
						ret = true;
					}
				}
			}
			else if (sender == boosterSquare)
			{
				release();
				ret = clear();
			}
		}
		return ret;
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		data.color = (int)Color;
		return data;
	}
}
