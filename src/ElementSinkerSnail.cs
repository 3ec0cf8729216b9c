/*
 * Snail sinker that binds both its pool and its sinker mechanic under its own type key and leaves
 * behavior to the base.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSinkerSnail : ElementSinkerAbstract
{
	public ElementSinkerSnail()
		: base(ElementType.SINKER_SNAIL)
	{
	}

	[Inject(ElementType.SINKER_SNAIL)]
	public override IPool elementPool { get; set; }

	[Inject(ElementType.SINKER_SNAIL)]
	public override MechanicSinker mechanic { get; set; }
}
