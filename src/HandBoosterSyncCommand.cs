/// <summary>
/// Copies the player's stock of a hand booster into the level's hand booster assets and the booster
/// list, after the player's stock changed.
/// </summary>
public sealed class HandBoosterSyncCommand : MatchGameCommand
{
    [Inject] public HandBoosterAssets handBoosterAssets { get; set; }

    public void Execute(BoosterType boosterType)
    {
        HandBoosterAsset asset;
        if (handBoosterAssets.TryGetValue(boosterType, out asset))
        {
            int amount;
            player.HasBoosterAsset(boosterType, out amount);
            asset.setAmount(amount);
            viewInterface.handBoosterChanged(boosterType, amount);
        }
    }
}
