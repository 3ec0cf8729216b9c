/*
 * A pooled element that pairs the square booster type with the shared booster base.
 */
using strange.extensions.pool.api;

public class ElementBoosterSquare : ElementBoosterAbstract {

	[Inject(ElementType.BOOSTER_SQUARE)]
	public override IPool elementPool { get; set; }

	public ElementBoosterSquare() : base(ElementType.BOOSTER_SQUARE, BoosterType.SQUARE) {
	}
}
