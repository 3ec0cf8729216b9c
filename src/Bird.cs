/// <summary>
/// A bird of the birdpedia, from its data file in Data/Birds.
/// </summary>
public class Bird
{
    public BirdData Data { get; private set; }

    public Bird(BirdData data)
    {
        Data = data;
    }
}
