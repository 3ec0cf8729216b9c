/// <summary>
/// Button view for the pre-level super color booster.
/// </summary>
public sealed class PreLevelBoosterSuperColorButtonView : BoosterButtonView {
	
	public PreLevelBoosterSuperColorButtonView () : base (BoosterType.PRE_LEVEL_SUPER_COLORS)
	{

	} 

}
