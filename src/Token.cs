/// <summary>
/// Identity of an element or goal. create() hands out a new value each time; the default value and
/// an invalidated token are invalid. Tokens compare by value, so they can key dictionaries.
/// </summary>
public struct Token
{
    private static int lastId;

    private int id;

    public static Token create()
    {
        return new Token { id = ++lastId };
    }

    public bool isValid()
    {
        return id != 0;
    }

    public void invalidate()
    {
        id = 0;
    }

    public bool Equals(Token that)
    {
        return id == that.id;
    }

    public override bool Equals(object obj)
    {
        return obj is Token && Equals((Token) obj);
    }

    public override int GetHashCode()
    {
        return id;
    }

    public static bool operator ==(Token left, Token right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(Token left, Token right)
    {
        return !left.Equals(right);
    }
}
