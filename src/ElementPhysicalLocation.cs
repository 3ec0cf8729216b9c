/// <summary>
/// Where an element view is drawn: NOWHERE off the grid, on the GROUND, on WATER, or in the AIR
/// while it moves.
/// </summary>
public enum ElementPhysicalLocation
{
    NOWHERE,
    GROUND,
    WATER,
    AIR,
}
