/*
 * Blocker flower with up to two charges that regains one charge per retain/release cycle. retain
 * works only while the flower is on the grid and resets Changed, and every SetCharge sets Changed.
 * release adds one charge only if nothing changed while retained. Clearing is gated by the
 * mechanic.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementChargingFlower : ElementResistibleAbstract
{
	private const byte MAX_CHARGE = 2;

	public ElementChargingFlower() : base(ElementType.BLOCKER_CHARGING_FLOWER, MAX_CHARGE)
	{
	}

	[Inject(ElementType.BLOCKER_CHARGING_FLOWER)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicChargingFlower mechanic { get; set; }

	public bool Retain { get; private set; }

	public bool Changed { get; private set; }

	public override void onInstantiated()
	{
		base.onInstantiated();

		Retain = false;
		Changed = false;
	}

	protected override void SetCharge(int newCharge)
	{
		base.SetCharge(newCharge);
		Changed = true;
	}

	public void retain()
	{
		if (!Retain && grid.ContainsElement(this))
		{
			Retain = true;
			Changed = false;
		}
	}

	public void release()
	{
		if (Retain)
		{
			Retain = false;

			var charge = this.GetCharge();
			// Example: retained at charge 1 with no SetCharge in between, release raises it to 2;
			// at charge 2, or after any SetCharge, it stays put.
			if (!Changed && charge < MAX_CHARGE)
			{
				SetCharge(charge + 1);
			}
		}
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

}
