/// <summary>
/// Button view for the pre-level extra moves booster.
/// </summary>
public sealed class PreLevelExtraMovesButtonView : BoosterButtonView {
  public PreLevelExtraMovesButtonView () : base (BoosterType.PRE_LEVEL_EXTRA_MOVES)
  {
  } 
}
