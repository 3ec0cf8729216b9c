/// <summary>
/// Adds a color to matchable elements. The color becomes part of the descriptor and is written into
/// ElementData. A match also needs the pattern to be colorable with the same color, on top of the
/// base matching rule. Each instantiation resets the color to NONE.
/// </summary>
public abstract class ElementColorableAbstract : ElementMatchableAbstract, IElementColorable
{
    public ElementColorableAbstract(ElementType type) : base(type)
    {
    }

    public virtual ElementColor Color { get; set; }

    public override ElementDescriptor Descriptor
    {
        get { return new ElementDescriptor(Type, (int) Color); }
    }

    public override void onInstantiated()
    {
        base.onInstantiated();
        Color = ElementColor.NONE;
    }

    protected override bool isMatched(IElement pattern)
    {
        IElementColorable that = pattern as IElementColorable;
        return (that != null && that.Color == Color && base.isMatched(pattern));
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.color = (int) Color;
        return data;
    }
}
