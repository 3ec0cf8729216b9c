/// <summary>
/// Base for movable colourable elements that only passes the type on.
/// </summary>
public abstract class ElementSimpleAbstract : ElementColorableAbstract, IElementMovable
{
    public ElementSimpleAbstract(ElementType type) : base(type)
    {

    }
}
