/*
 * Exposes the BoosterType of an implementing object through a read-only property.
 */
using UnityEngine;

public interface IHandBooster
{
    BoosterType BoosterType { get; }
}
