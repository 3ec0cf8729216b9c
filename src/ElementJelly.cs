/*
 * Substate jelly element that only sets its type and binds its pool.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementJelly : ElementSubstateAbstract
{
	public ElementJelly()
		: base(ElementType.JELLY)
	{
	}

	[Inject(ElementType.JELLY)]
	public override IPool elementPool { get; set; }
}
