/*
 * Element with a charge that absorbs hits. Each qualifying hit spends one charge, scores and sends
 * new data to the view, and a hit at zero charge clears the element. Charge starts at MaxCharge on
 * instantiation.
 */
using System;

public abstract class ElementResistibleAbstract : ElementAbstract, IElementResistible
{
    private int charge;

    public ElementResistibleAbstract(ElementType elementType, int maxCharge = 0) : base(elementType)
    {
        MaxCharge = maxCharge;
    }

    public override bool IsShuffling
    {
        get
        {
            return false;
        }
    }

    public override void onInstantiated()
    {
        base.onInstantiated();
        charge = MaxCharge;
    }

    public override ElementDescriptor Descriptor
    {
        get
        {
            return new ElementDescriptor(Type, 0, this.GetCharge());
        }
    }

    public virtual int MaxCharge { get; protected set; }

    public virtual void initCharge(int value)
    {
        // Clamps to 0..MaxCharge; with MaxCharge 3, a value of 5 becomes 3 and -2 becomes 0.
        charge = Math.Max(0,Math.Min(value, MaxCharge));
    }

    public virtual int GetCharge()
    {
        return charge;
    }

    protected virtual void SetCharge(int newCharge)
    {
        charge = newCharge;

        // Every change marks the element CHANGING, retains it in activeElementList and sends fresh
        // element data to the view.
        Status = ElementStatus.CHANGING;
        activeElementList.Retain(this);

        viewInterface.onElementChanged(this.toElementData());
    }
    
    /// <summary>
    /// Returns true while charge remains, so charge 2 drops to 1 and scores; at charge 0 the
    /// element is cleared and false is returned.
    /// </summary>
    protected virtual bool resist(IElement activator=null)
    {
        bool resisted=true;
        int charge = GetCharge();
        if(charge > 0)
        {
            SetCharge(charge - 1);              
            scoreMeter.score(this,false);
        }
        else
        {
            resisted=false;
            clear();
        }

        return resisted;
    }


    public override bool onHit(object sender)
    {
        bool result = false;
        // A hit from itself, or one while the status is anything but NONE, is ignored and returns
        // false.
        if(sender != this && Status == ElementStatus.NONE)
        {
            if(sender is IBoostable)
            {
                // The activator is null when the boostable sender is not an IElement, and result
                // is true even if resist cleared the element.
                resist(sender as IElement);
                result = true;
            }
            else
            {
                ElementMatches matches = sender as ElementMatches;
                if(matches != null && matches.Success)
                {
                    IElement activator = matches[0];//Use first one found

                    resist(activator);
                    result = true;
                }
            }
        }
        return result;
    }

    public override ElementData toElementData()
    {
        ElementData elementData = base.toElementData();
        elementData.charge = this.GetCharge();
        return elementData;
    }
}
