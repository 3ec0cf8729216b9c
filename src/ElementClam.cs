/*
 * Spreadable clam with one charge and a limit of three pearl spreads, driven by the mechanic
 * injected under its type.
 */
using strange.extensions.injector.api;

public sealed class ElementClam : ElementSpreadableAbstract
{
	public const byte MAX_PEARL_SPREADS = 3;

	private const byte MAX_CHARGE = 1;

	public ElementClam()
		: base(ElementType.CLAM, MAX_CHARGE, MAX_PEARL_SPREADS)
	{
	}

	[Inject(ElementType.CLAM)]
	public override MechanicSpreadableAbstract mechanic { get; set; }
}
