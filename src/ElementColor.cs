/// <summary>
/// NONE is 0 and the only value that is not a colour; the six colours follow as 1 to 6 in the
/// order of the goals ELEMENT_01 to ELEMENT_06 (LevelConfig). Declaration order is value order,
/// because sprite and petal code walk the values from 0.
/// </summary>
public enum ElementColor
{
    NONE,
    RED,
    BLUE,
    ORANGE,
    PURPLE,
    GREEN,
    YELLOW,
}
