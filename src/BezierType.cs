/// <summary>
/// Curve of a collected element's flight to its goal.
/// </summary>
public enum BezierType
{
    QUADRATIC,
    CUBIC,
}
