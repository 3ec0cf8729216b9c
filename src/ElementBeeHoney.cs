/*
 * A pooled honey substate element. On clear-out it first passes itself to the same bee-honey
 * mechanic the bee uses, then runs the base teardown.
 */
using strange.extensions.pool.api;

public sealed class ElementBeeHoney : ElementSubstateAbstract {

	[Inject(ElementType.BEE_HONEY)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicBeeHoney mechanic { get; set; }
	
	public ElementBeeHoney() : base(ElementType.BEE_HONEY) {
	}

    override public void clearOut() {
        this.mechanic.clear(this);
        base.clearOut();
    }
}
