/// <summary>
/// Exposes a getter and setter for one other element this element holds.
/// </summary>
public interface IElementCageable
{
    IElement getProtegee();

    void setProtegee(IElement protegee);
}
