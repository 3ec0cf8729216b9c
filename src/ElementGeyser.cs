/*
 * Double-sized spreadable geyser with two charges and two spreads, whose descriptor reports its
 * current charge.
 */
using strange.extensions.injector.api;

public sealed class ElementGeyser : ElementSpreadableAbstract
{
	public static readonly ElementSize size = ElementSize.Double;

	public static class CHARGE
	{
		public const byte MAX = 2;
		public const byte DEFAULT = 2;
	}

	/// <summary>
	/// The spread limit is tied to CHARGE.DEFAULT, so changing the default charge changes it too.
	/// </summary>
	public const byte MAX_SPREADS = CHARGE.DEFAULT;

	public ElementGeyser()
		: base(ElementType.GEYSER, CHARGE.MAX, MAX_SPREADS)
	{
	}

	[Inject(ElementType.GEYSER)]
	public override MechanicSpreadableAbstract mechanic { get; set; }

	public override ElementDescriptor Descriptor
	{
		get { return new ElementDescriptor(Type, 0, GetCharge()); }
	}

	public override ElementSize Size
	{
		get { return size; }
	}
}
