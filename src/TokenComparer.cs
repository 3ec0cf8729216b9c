using System.Collections.Generic;

/// <summary>
/// Struct comparer for Token keys, so dictionaries keyed by token avoid boxing.
/// </summary>
public struct TokenComparer : IEqualityComparer<Token>
{
    public bool Equals(Token x, Token y)
    {
        return x == y;
    }

    public int GetHashCode(Token obj)
    {
        return obj.GetHashCode();
    }
}
