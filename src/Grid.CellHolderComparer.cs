/*
 * Equality comparer that defers to CellHolder's own Equals and GetHashCode, so holders match on
 * both cell and layer.
 */
using System.Collections.Generic;

public struct CellHolderComparer : IEqualityComparer<CellHolder>
{
    public bool Equals(CellHolder x, CellHolder y)
    {
        return x.Equals(y);
    }

    public int GetHashCode(CellHolder cellHolder)
    {
        return cellHolder.GetHashCode();
    }
}
