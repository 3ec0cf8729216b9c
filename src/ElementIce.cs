/*
 * Cage-type ice whose clearing is allowed only by the ice mechanic's canClear, and whose clearOut
 * notifies the mechanic before the base teardown.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementIce : ElementCageAbstract
{
	public ElementIce()
		: base(ElementType.ICE)
	{
	}

	[Inject]
	public MechanicIce mechanic { get; set; }

	[Inject(ElementType.ICE)]
	public override IPool elementPool { get; set; }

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
