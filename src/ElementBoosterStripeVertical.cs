/*
 * A pooled element that pairs the vertical stripe booster type with the shared booster base
 * behaviour.
 */
using strange.extensions.pool.api;

public class ElementBoosterStripeVertical : ElementBoosterAbstract {

	[Inject(ElementType.BOOSTER_STRIPE_VERTICAL)]
	public override IPool elementPool { get; set; }

	public ElementBoosterStripeVertical() : base(ElementType.BOOSTER_STRIPE_VERTICAL, BoosterType.STRIPE_VERTICAL) {
	}
}
