/// <summary>
/// The player's tap on a piece. With a hand booster selected the tap aims it at the piece; without
/// one a tapped booster fires as a turn of its own, spending one move.
/// </summary>
public sealed class ElementTouchCommand : UserTurnCommand
{
    [Inject] public HandBoosterSelection handBoosterSelection { get; set; }
    [Inject] public HandBoosterFox handBoosterFox { get; set; }
    [Inject] public HandBoosterStripeHorizontal handBoosterStripeHorizontal { get; set; }
    [Inject] public HandBoosterStripeVertical handBoosterStripeVertical { get; set; }
    [Inject] public HandBoosterSuperColor handBoosterSuperColor { get; set; }

    private CellRC touchedCell = CellRC.Undefined;

    /// <summary>
    /// The touched cell is kept for the release, since a hand booster may aim at a cell of a piece
    /// larger than one cell.
    /// </summary>
    public void BeginTouch(Token elementToken, CellRC cell)
    {
        touchedCell = cell;
        viewInterface.onElementSelectedSpecial(elementToken);
    }

    public void EndTouch(Token elementToken)
    {
        var element = grid.getElement(elementToken);
        if (element == null || !grid.Enabled || !tutorialAllows(elementToken))
        {
            return;
        }

        if (!handBoosterSelection.IsEmpty)
        {
            var handBooster = getHandBooster(handBoosterSelection.Value);
            if (handBooster != null && handBooster.activate(element, touchedCell))
            {
                // The selection is cleared once the booster's work is done (HandBoosterClearCommand).
                grid.Enabled = false;
                player.DecreaseBoosterAsset(handBooster.BoosterType);
                levelLogService.logHeadBoosterHit(handBooster, element);
                hideTutorial();
            }
        }
        else
        {
            var booster = element as IBoostable;
            if (booster != null && booster.canActivate())
            {
                base.Execute();
                grid.Enabled = false;
                player.turnAttemptCount++;
                viewInterface.onPlayerMovesChanged(--player.Moves);
                levelLogService.logBoosterAcvtivationByTap(booster);
                booster.activate();
                hideTutorial();
            }
        }
    }

    private HandBoosterAbstract getHandBooster(BoosterType boosterType)
    {
        switch (boosterType)
        {
            case BoosterType.FOX:
                return handBoosterFox;
            case BoosterType.BIRD:
                return handBoosterStripeHorizontal;
            case BoosterType.OCTOPUS:
                return handBoosterStripeVertical;
            case BoosterType.SUPER_COLOR:
                return handBoosterSuperColor;
        }
        return null;
    }

    /// <summary>
    /// While a tutorial step is on screen only the pieces it marks can be tapped.
    /// </summary>
    private bool tutorialAllows(Token elementToken)
    {
        if (!viewInterface.isTutorialActivated())
        {
            return true;
        }

        var step = viewInterface.getCurrentTutorialData();
        return step != null && step.IsTapType() && step.targetableTokens.Contains(elementToken);
    }

    private void hideTutorial()
    {
        if (viewInterface.isTutorialActivated())
        {
            viewInterface.hideTutorial();
        }
    }
}
