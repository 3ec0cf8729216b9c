/// <summary>
/// One island as kept in Data/Islands/&lt;number&gt;: its map number (from 1), its name and the first
/// and last level on it. Field names are the JSON keys, as for LevelRawData.
/// </summary>
public class IslandData
{
    public int island;
    public string fullName;
    public int startingLevel;
    public int endingLevel;
}
