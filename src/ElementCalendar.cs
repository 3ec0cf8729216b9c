/*
 * Double-sized calendar element on the substate layer that ignores hits. It clears only when the
 * injected mechanic's canClear allows, and clearOut notifies the mechanic before the base
 * teardown.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementCalendar : ElementAbstract
{
	public static readonly ElementSize size = ElementSize.Double;

	public ElementCalendar()
		: base(ElementType.CALENDAR)
	{
	}

	[Inject(ElementType.CALENDAR)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicCalendar mechanic { get; set; }

	public override ElementSize Size
	{
		get { return size; }
	}

	public override ElementLayer LayerDefault
	{
		get { return ElementLayer.SUBSTATE; }
	}

	/// <summary>
	/// Always false, so no hit ever affects the calendar directly.
	/// </summary>
	public override bool onHit(object sender)
	{
		return false;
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
