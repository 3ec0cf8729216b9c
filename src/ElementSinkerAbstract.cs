/// <summary>
/// Base for movable sinker-mechanic elements: never shuffling, and clear returns false without
/// clearing while the mechanic still contains the element, otherwise deferring to the base clear.
/// </summary>
public abstract class ElementSinkerAbstract : ElementAbstract, IElementMovable
{
    public abstract MechanicSinker mechanic { get; set; }
 
    public ElementSinkerAbstract(ElementType elementType) : base(elementType)
    {
    }
    
    public override bool IsShuffling
    {
        get
        {
            return false;
        }
    }

    public override bool clear(bool visible = true)
    {
        bool result = false;

        if (!this.mechanic.Contains(this) )
        {
            result = base.clear(visible);
        }

        return result;
    }
}
