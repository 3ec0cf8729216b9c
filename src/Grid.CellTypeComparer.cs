/*
 * Compares CellType values with == and hashes each by its integer value.
 */
using System.Collections.Generic;

public struct CellTypeComparer : IEqualityComparer<CellType>
{
    public bool Equals(CellType x, CellType y)
    {
        return x == y;
    }

    public int GetHashCode(CellType obj)
    {
        return (int) obj;
    }
}
