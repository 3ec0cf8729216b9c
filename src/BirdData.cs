/// <summary>
/// A bird of the birdpedia. The index is 1-based. Field names are the JSON keys, as for
/// LevelRawData.
/// </summary>
public class BirdData
{
    public int index;
    public string fullName;
    public string description;
}
