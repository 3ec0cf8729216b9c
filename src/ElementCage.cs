/*
 * Cage element that only sets its type and binds the cage pool for injection.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementCage : ElementCageAbstract
{
	public ElementCage() : base(ElementType.CAGE)
	{
	}

	[Inject(ElementType.CAGE)]
	public override IPool elementPool { get; set; }
}
