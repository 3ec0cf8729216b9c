/// <summary>
/// A booster, on the grid or in the hand. activate fires it when canActivate agrees; an inactive
/// booster never fires. FromBonusMode marks boosters fired in the level-complete bonus.
/// </summary>
public interface IBoostable
{
    BoosterType BoosterType { get; }

    bool Active { get; set; }

    bool FromBonusMode { get; set; }

    bool canActivate(object activator = null);

    bool activate(object activator = null, CellRC? rc = null);
}
