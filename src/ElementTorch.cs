/*
 * A single-charge torch whose clearing and resisting are gated by its mechanic. clear needs the
 * mechanic's approval. A hit on a torch whose charge is above LIT_CHARGE goes through base
 * resistance, and the mechanic is then notified through retain. Every successful move to a new
 * cell notifies the mechanic in the same way.
 */
using strange.extensions.pool.api;


public sealed class ElementTorch : ElementChargeableAbstract
{
	public const byte LIT_CHARGE = 0;
	public const byte NO_LIGHT_CHARGE = 1;
	private const byte MAX_CHARGE = 1;


	public ElementTorch () : base (ElementType.TORCH, MAX_CHARGE) {}


	#region Injectables
	[Inject (ElementType.TORCH)]
	public override IPool elementPool { get; set; }


	[Inject]
	public MechanicTorch mechanic { get; set; }
	#endregion


	#region IElement implementation
	public override bool clear (bool visible = true)
	{
		bool cleared = false;

		if (mechanic.canClear (this)) {
			cleared = base.clear (visible);
		}
		
		return cleared;
	}


	public override void clearOut ()
	{
		mechanic.clear (this);
		base.clearOut ();
	}
	#endregion


	#region IElementResistible
	protected override bool resist (IElement activator = null)
	{
		// At charge 0 (LIT_CHARGE) the torch resists without touching the base class, so later
		// hits leave it as is. At charge 1 the base resist runs and the mechanic is retained.
		bool resisted = true;

		if (GetCharge () > LIT_CHARGE) {
			resisted = base.resist (activator);
			mechanic.retain ();
		}

		return resisted;
	}
	#endregion


	#region IElementPositioning
	public override bool SetCellHolder (CellHolder newCellHolder)
	{
		bool result = base.SetCellHolder (newCellHolder);
		if (result) {
			mechanic.retain ();
		}
		return result;
	}
	#endregion
}
