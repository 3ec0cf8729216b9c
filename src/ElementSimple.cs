/*
 * Basic element that only sets its type and binds its pool for injection.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSimple : ElementSimpleAbstract
{
	public ElementSimple() : base(ElementType.SIMPLE)
	{
	}

	[Inject(ElementType.SIMPLE)]
	public override IPool elementPool { get; set; }
}
