/// <summary>
/// Element on the SUBSTATE layer. When the base hit handling declines and the sender is not itself,
/// it clears itself for boostable, matchable or ElementBlockerCocos senders and reports the clear's
/// result.
/// </summary>
public abstract class ElementSubstateAbstract : ElementAbstract
{
    public ElementSubstateAbstract(ElementType elementType) : base(elementType)
    {
    }

    public override ElementLayer LayerDefault
    {
        get
        {
            return ElementLayer.SUBSTATE;
        }
    }

    public override bool onHit(object sender)
    {
        bool hit=base.onHit(sender);

        if (!hit && sender != this)
        {
            if (sender is IBoostable 
            || sender is IElementMatchable
            || sender is ElementBlockerCocos)
            {
                hit = clear(true);
            }
        }
        return hit;
    }
}
