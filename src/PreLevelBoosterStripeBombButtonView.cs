/// <summary>
/// Button view for the pre-level stripe bomb booster.
/// </summary>
public sealed class PreLevelBoosterStripeBombButtonView : BoosterButtonView {
	public PreLevelBoosterStripeBombButtonView () : base (BoosterType.PRE_LEVEL_STRIPE_BOMBS)
	{

	} 
}
