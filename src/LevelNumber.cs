/// <summary>
/// A level's number. Made from an int by a cast, read as an int where an int is wanted, so levels
/// compare as numbers; adding or subtracting an int gives a LevelNumber. ToString gives the plain
/// number, which builds resource paths ("Data/Levels/5") and "Level 5" texts. The named values
/// come in several spellings for the same number.
/// </summary>
public struct LevelNumber
{
    private readonly int value;

    private LevelNumber(int value)
    {
        this.value = value;
    }

    public static readonly LevelNumber NONE = new LevelNumber(0);
    public static readonly LevelNumber ZERO = new LevelNumber(0);
    public static readonly LevelNumber FIRST = new LevelNumber(1);
    public static readonly LevelNumber LEVEL_1 = new LevelNumber(1);
    public static readonly LevelNumber LEVEL_2 = new LevelNumber(2);
    public static readonly LevelNumber Level2 = new LevelNumber(2);
    public static readonly LevelNumber Level02 = new LevelNumber(2);
    public static readonly LevelNumber TWO = new LevelNumber(2);
    public static readonly LevelNumber LEVEL_3 = new LevelNumber(3);
    public static readonly LevelNumber LEVEL_4 = new LevelNumber(4);
    public static readonly LevelNumber LEVEL_5 = new LevelNumber(5);
    public static readonly LevelNumber LEVEL_6 = new LevelNumber(6);
    public static readonly LevelNumber Level6 = new LevelNumber(6);
    public static readonly LevelNumber LEVEL_7 = new LevelNumber(7);
    public static readonly LevelNumber Level9 = new LevelNumber(9);
    public static readonly LevelNumber LEVEL_10 = new LevelNumber(10);
    public static readonly LevelNumber Level10 = new LevelNumber(10);
    public static readonly LevelNumber TEN = new LevelNumber(10);
    public static readonly LevelNumber Level11 = new LevelNumber(11);
    public static readonly LevelNumber ELEVEN = new LevelNumber(11);
    public static readonly LevelNumber LEVEL_15 = new LevelNumber(15);
    public static readonly LevelNumber FIFTEEN = new LevelNumber(15);
    public static readonly LevelNumber LEVEL_17 = new LevelNumber(17);
    public static readonly LevelNumber Level17 = new LevelNumber(17);
    public static readonly LevelNumber Level18 = new LevelNumber(18);
    public static readonly LevelNumber Level26 = new LevelNumber(26);
    public static readonly LevelNumber LEVEL_148 = new LevelNumber(148);
    public static readonly LevelNumber LEVEL_172 = new LevelNumber(172);
    public static readonly LevelNumber LEVEL_178 = new LevelNumber(178);

    /// <summary>
    /// Reads a plain number such as "12"; anything else throws FormatException.
    /// </summary>
    public static LevelNumber parse(string text)
    {
        return new LevelNumber(int.Parse(text));
    }

    public static explicit operator LevelNumber(int value)
    {
        return new LevelNumber(value);
    }

    public static implicit operator int(LevelNumber levelNumber)
    {
        return levelNumber.value;
    }

    public static LevelNumber operator +(LevelNumber levelNumber, int count)
    {
        return new LevelNumber(levelNumber.value + count);
    }

    public static LevelNumber operator -(LevelNumber levelNumber, int count)
    {
        return new LevelNumber(levelNumber.value - count);
    }

    public static LevelNumber operator ++(LevelNumber levelNumber)
    {
        return new LevelNumber(levelNumber.value + 1);
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
