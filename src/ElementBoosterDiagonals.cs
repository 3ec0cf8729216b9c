/*
 * A pooled element that pairs the diagonals booster type with the shared booster base.
 */
using strange.extensions.pool.api;

public class ElementBoosterDiagonals : ElementBoosterAbstract {

	[Inject(ElementType.BOOSTER_DIAGONALS)]
	public override IPool elementPool { get; set; }

	public ElementBoosterDiagonals() : base (ElementType.BOOSTER_DIAGONALS, BoosterType.DIAGONALS) {
	}
}
