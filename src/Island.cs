/// <summary>
/// An island of the map with the range of levels on it, from its data file.
/// </summary>
public class Island
{
    public IslandData Data { get; private set; }

    public Island(IslandData data)
    {
        Data = data;
    }

    public int StartingLevel
    {
        get { return Data.startingLevel; }
    }

    public int EndingLevel
    {
        get { return Data.endingLevel; }
    }
}
