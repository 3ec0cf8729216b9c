/// <summary>
/// Marks an element that can be swapped and shuffled, and that may set off a booster it is moved
/// against.
/// </summary>
public interface IElementMovable
{
}
