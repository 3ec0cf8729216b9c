using System.Collections.Generic;

/// <summary>
/// Equality comparer for layers that compares values directly and hashes each layer as its integer
/// value.
/// </summary>
public struct ElementLayerComparer : IEqualityComparer<ElementLayer>
{
    public bool Equals(ElementLayer x, ElementLayer y)
    {
        return x == y;
    }

    public int GetHashCode(ElementLayer obj)
    {
        return (int) obj;
    }
}
