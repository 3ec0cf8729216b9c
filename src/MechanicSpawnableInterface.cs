/// <summary>
/// Borders are bit values, TOP 2 and BOTTOM 4; the interface sets a spawnable element's limit,
/// chance and columns.
/// </summary>
public enum SpawningBorder {
    TOP = 2, // 0010
    BOTTOM = 4 // 0100  
}

public interface MechanicSpawnableInterface {

    ElementType ElementType { get; }

    void setConcurrentLimit(int value);
    int getConcurrentLimit();
    void setProbability(float value);
    float getProbability();
    void setColumnSpawnable(int column, bool spawnable = true);
    bool CanSpawn(SpawningBorder border);
    /// <summary>
    /// One overload takes a cell and chance, the other takes nothing.
    /// </summary>
    IElement Spawn(CellRC rc, float chance);
    IElement Spawn();
    void clear();

}
