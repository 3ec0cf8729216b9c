/*
 * Cage that only boosters can damage; any other sender is ignored and onHit returns false.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSteelCage : ElementCageAbstract
{
	public ElementSteelCage() : base(ElementType.STEELCAGE)
	{
	}

	[Inject(ElementType.STEELCAGE)]
	public override IPool elementPool { get; set; }

	public override bool onHit(object sender)
	{
		var ret = false;
		if (sender is IBoostable)
		{
			ret = base.onHit(sender);
		}
		return ret;
	}
}
