/// <summary>
/// Gives an element a color that can be read and replaced.
/// </summary>
public interface IElementColorable
{
    ElementColor Color { get; set; }
}
