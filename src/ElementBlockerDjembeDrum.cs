/*
 * A drum blocker that refuses every clear request. Each resisted hit resets its charge to zero and
 * counts one toward a matching level goal without sending the goal-changed notification, then
 * throws its token into that goal view.
 */
using strange.extensions.pool.api;

public sealed class ElementBlockerDjembeDrum : ElementResistibleAbstract {
    private const byte MAX_CHARGE = 0;

	[Inject(ElementType.BLOCKER_DJEMBE_DRUM)]
	public override IPool elementPool { get; set; }
	
	public ElementBlockerDjembeDrum () : base (ElementType.BLOCKER_DJEMBE_DRUM, MAX_CHARGE) {
	}

	protected override bool resist(IElement activator = null) {
        this.SetCharge(0);
        var measurement = levelObjective.MeasureGoal(Descriptor, false);
        if (measurement.HasValue) {
            this.viewInterface.ThrowElementIntoGoal (this.Token, measurement.Value);
        }
		return true;
	}

    override public bool clear(bool visible = true) {
        return false;
    }
}
