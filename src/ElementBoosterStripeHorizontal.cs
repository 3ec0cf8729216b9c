/*
 * A pooled element that pairs the horizontal stripe booster type with the shared booster base
 * behaviour.
 */
using strange.extensions.pool.api;


public class ElementBoosterStripeHorizontal : ElementBoosterAbstract {

	[Inject(ElementType.BOOSTER_STRIPE_HORIZONTAL)]
	public override IPool elementPool { get; set; }

	public ElementBoosterStripeHorizontal() : base(ElementType.BOOSTER_STRIPE_HORIZONTAL, BoosterType.STRIPE_HORIZONTAL) {
	}
}
