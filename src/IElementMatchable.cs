/// <summary>
/// Tests this element against a pattern element, with an ElementMatches object passed in.
/// </summary>
public interface IElementMatchable
{
    bool Matches(IElement pattern, ElementMatches elementMatches);
}
