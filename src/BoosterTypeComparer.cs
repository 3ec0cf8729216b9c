/*
 * Compares BoosterType values with == and hashes each by its integer value, for use as a
 * dictionary or set comparer.
 */
using System.Collections.Generic;

public struct BoosterTypeComparer : IEqualityComparer<BoosterType>
{
    public bool Equals(BoosterType x, BoosterType y)
    {
        return x == y;
    }

    public int GetHashCode(BoosterType obj)
    {
        return (int) obj;
    }
}
