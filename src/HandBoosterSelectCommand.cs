/// <summary>
/// A click on a hand booster item: selects it when in stock (the other items are disabled until it
/// is used or unselected), unselects it when selected, and with none in stock opens the booster
/// shop for it.
/// </summary>
public sealed class HandBoosterSelectCommand : MatchGameCommand
{
    #region Dependencies
    [Inject] public HandBoosterSelection handBoosterSelection { get; set; }
    [Inject] public HandBoosterAssets handBoosterAssets { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }
    #endregion

    public void Execute(BoosterType boosterType)
    {
        HandBoosterAsset asset;
        if (handBoosterSelection.Value == boosterType)
        {
            handBoosterSelection.clear();
            viewInterface.handBoosterEnabled(boosterType);
        }
        else if (handBoosterAssets.TryGetValue(boosterType, out asset) && asset.Amount > 0)
        {
            handBoosterSelection.Value = boosterType;
            viewInterface.handBoosterEnabledOnly(boosterType);

            // A tutorial step that asks for this booster moves on to its next step.
            var step = viewInterface.isTutorialActivated() ? viewInterface.getCurrentTutorialData() : null;
            if (step != null && step.actionType == TutorialActionType.TAP_BOOSTER && step.targetBoosterType == boosterType)
            {
                viewInterface.hideTutorial();
                viewInterface.showTutorial();
            }
        }
        else
        {
            BoosterShopView.boosterType = boosterType;
            popupCommand.Execute(PopupType.BOOSTER_SHOP);
        }
    }
}
