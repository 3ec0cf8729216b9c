/// <summary>
/// The grid view draws layer N at sibling index ELEMENTS + N, so SUBSTATE (jelly, honey and other
/// underlays) is 0 and draws below TOP.
/// </summary>
public enum ElementLayer
{
    SUBSTATE,
    TOP,
}
