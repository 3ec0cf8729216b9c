/*
 * Opens a coin chest: it picks three distinct reward IDs from 0 to 9, credits each one and returns
 * the IDs for display. Gem and heart rewards are summed first and applied once, while boosters are
 * credited as they are met. The player data is saved at the end.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public sealed class GetRewardsFromCoinChestCommand
{
	[Inject] public IPlayer player { get; set; }
    [Inject] public PlayerLifeTimer playerLifeTimer { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }

	
    public List<int> Execute()
	{
        // 0 = Coin 3
        // 1 = Fox 1
        // 2 = Heart 2
        // 3 = Bird 1
        // 4 = Coin 5
        // 5 = Heart 1
        // 6 = Coin 7
        // 7 = Octopus 1
        // 8 = Coin 10
        // 9 = PreLevel 1

        List<int> rewardIDs = new List<int>();
        // Draws repeat until three different IDs are held; Random.Range with int bounds excludes
        // 10, so IDs stay within 0–9.
        while (rewardIDs.Count < 3)
        {
            int randomID = UnityEngine.Random.Range(0, 10);

            if (!rewardIDs.Contains(randomID))
            {
                rewardIDs.Add(randomID);
            }
        }

        int gemAmount = 0;
        int heartAmount = 0;

        for (int i=0; i < rewardIDs.Count; i++)
        {
            int id = rewardIDs[i];

            if (id == 0)
            {
                gemAmount += 3;
            }
            else
            if (id == 1)
            {
                player.IncreaseBoosterAsset(BoosterType.FOX, 1);
            }
            else
            if (id == 2)
            {
                heartAmount += 2;
            }
            else
            if (id == 3)
            {
                player.IncreaseBoosterAsset(BoosterType.BIRD, 1);
            }
            else
            if (id == 4)
            {
                gemAmount += 5;
            }
            else
            if (id == 5)
            {
                heartAmount += 1;
            }
            else
            if (id == 6)
            {
                gemAmount += 7;
            }
            else
            if (id == 7)
            {
                player.IncreaseBoosterAsset(BoosterType.OCTOPUS, 1);
            }
            else
            if (id == 8)
            {
                gemAmount += 10;
            }
            else
            if (id == 9)
            {
                player.IncreaseBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, 1);
            }
        }

        player.Gem += gemAmount;

        if (heartAmount > 0)
        {
            // Lives rise to at least 5 but are never lowered.
            player.Life = Math.Max(player.Life, 5);
            // Hearts backdate the unlimited-life start by two hours minus 30 minutes per heart.
            // For example, 2 hearts gives 3600 − 7200 = −3600 seconds, so the start is one hour
            // ago. The most possible is 3 hearts (IDs 2 and 5), which gives −1800.
            player.LifeUnlimitedStartedTime = DateTime.Now.AddSeconds(30 * 60 * heartAmount - 2 * 3600);
            playerLifeTimer.Tick(int.MaxValue, player.LifeUnlimitedStartedTime);
        }
        
        databaseManager.SaveSelfData();

        return rewardIDs;
	}
}
