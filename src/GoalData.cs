/// <summary>
/// A copy of one goal's state for the views: its token, what it collects, the planned and
/// collected amounts, and the change of the last measure.
/// </summary>
public struct GoalData
{
    public Token token;
    public ElementDescriptor elementDescriptor;
    public int plan;
    public int fact;
    public int delta;
}
