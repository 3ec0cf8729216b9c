/*
 * Chargeable generator that hits never wear down: every resist only asks the ice mechanic to
 * retain ice and reports success.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementIceGenerator : ElementChargeableAbstract
{
	public ElementIceGenerator()
		: base(ElementType.ICE_GENERATOR)
	{
	}

	[Inject]
	public MechanicIce mechanic { get; set; }

	[Inject(ElementType.ICE_GENERATOR)]
	public override IPool elementPool { get; set; }

	protected override bool resist(IElement activator)
	{
		mechanic.RetainIce();
		return true;
	}
}
