/*
 * Stores boosters to be fired later and fires them last-in, first-out. With waitForCompleteGrid
 * true, Execute pops boosters until one reports that it activated and leaves the rest for a later
 * call. With false it drains the whole stack.
 */
using System.Collections.Generic;
using System.Linq;

public sealed class BoosterActivateQueue
{
    private Stack<IBoostable> boosterQueue = new Stack<IBoostable>(10);

    public BoosterActivateQueue()
    {
    }

    public int Count()
    {
        return boosterQueue.Count();
    }

    public void Execute(bool waitForCompleteGrid = true)
    {
        while (boosterQueue.Count() > 0)
        {
            var booster = boosterQueue.Pop();
            if (booster != null)
            {
                if (booster.activate() && waitForCompleteGrid)
                    break;
            }
        }
    }

    public void Push(IBoostable booster)
    {
        if (booster != null)
        {
            boosterQueue.Push(booster);
        }
    }
}
