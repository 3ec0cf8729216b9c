/*
 * Turtle sinker that binds both its pool and its sinker mechanic under its own type key and leaves
 * behavior to the base.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSinkerTurtle : ElementSinkerAbstract
{
	public ElementSinkerTurtle()
		: base(ElementType.SINKER_TURTLE)
	{
	}

	[Inject(ElementType.SINKER_TURTLE)]
	public override IPool elementPool { get; set; }

	[Inject(ElementType.SINKER_TURTLE)]
	public override MechanicSinker mechanic { get; set; }
}
