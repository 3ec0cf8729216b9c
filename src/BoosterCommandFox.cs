/*
 * Hand booster that, once the hand exits, hits only the activator's own cell holder.
 */
using System.Collections;
using UnityEngine;

public sealed class BoosterCommandFox : BoosterCommandHandAbstract
{
    protected override IEnumerator OnActivated()
    {
        grid.hitCellHolder(activator.Holder, booster);
        yield return null;
    }
}
