/// <summary>
/// An island's map number, counted from 1. Made from an int by a cast, read as an int where an int
/// is wanted; adding or subtracting an int gives a MapNumber. ToString gives the plain number, which names the
/// map prefab ("prefab/level-map/map-3"). RAINFOREST_MAP is map 4, whose goals and pirate stand on
/// grass (GoalView, ObjectivePirateView); nothing in the code tells WINTER_MAP's number.
/// </summary>
public struct MapNumber
{
    private readonly int value;

    private MapNumber(int value)
    {
        this.value = value;
    }

    public static readonly MapNumber ONE = new MapNumber(1);
    public static readonly MapNumber Map1 = new MapNumber(1);
    public static readonly MapNumber Stage02 = new MapNumber(2);
    public static readonly MapNumber MAP_4 = new MapNumber(4);
    public static readonly MapNumber RAINFOREST_MAP = new MapNumber(4);
    public static readonly MapNumber WINTER_MAP = new MapNumber(5);
    public static readonly MapNumber TEN = new MapNumber(10);

    public static explicit operator MapNumber(int value)
    {
        return new MapNumber(value);
    }

    public static implicit operator int(MapNumber mapNumber)
    {
        return mapNumber.value;
    }

    public static MapNumber operator +(MapNumber mapNumber, int count)
    {
        return new MapNumber(mapNumber.value + count);
    }

    public static MapNumber operator -(MapNumber mapNumber, int count)
    {
        return new MapNumber(mapNumber.value - count);
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
