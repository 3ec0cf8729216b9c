/*
 * Chargeable element that spreads once its charge is spent. A hit at zero charge notifies the
 * view, calls retain and releases the active element list. onRetain retains the mechanic, and
 * onRelease refills the charge and has the mechanic spread from this element. SpreadQuantity keeps
 * a count within 1..MAX.
 */
using System;
using UnityEngine;

/// <summary>
/// Element spreadable abstract. It's necessary to override
/// </summary>
public abstract class ElementSpreadableAbstract : ElementChargeableAbstract
{
    protected virtual SpreadQuantity spreadQuantity { get; set; }

    public abstract MechanicSpreadableAbstract mechanic { get; set; }

    public ElementSpreadableAbstract(ElementType elementType, int maxCharge, int MaxSpreads) : base(elementType, maxCharge)
    {
        spreadQuantity=new SpreadQuantity(MaxSpreads);
    }

    protected override void onRelease()
    {
        SetCharge(MaxCharge);
        mechanic.SpreadFrom(this);
    }

    protected override void onRetain()
    {
        this.mechanic.retain();
    }

    /// <summary>
    /// Always reports the hit as resisted; while Retain is set, hits do nothing.
    /// </summary>
    protected override bool resist(IElement activator)
    {
        if (!Retain)
        {
            if (GetCharge() > 0)
            {
                base.resist(activator);
            }
            else if (GetCharge() == 0)
            {
                viewInterface.onElementBeforeSpread(this.toElementData());
                retain();
                activeElementList.Release();
            }
        }
        return true;
    }


    public void SetSpreadQuantity(int value)
    {
        // The property yields a copy of the struct, so it is changed locally and written back;
        // calling SetValue on the property directly would change only a temporary.
        SpreadQuantity quantity = spreadQuantity;
        quantity.SetValue(value);
        spreadQuantity = quantity;
    }

    public int GetSpreadQuantity()
    {
        return spreadQuantity;
    }
        
    protected struct SpreadQuantity
    {
        public readonly int MAX;
        private int value;

        public SpreadQuantity(int maxValue)
        {
            MAX = Math.Max(1, maxValue);
            value = MAX;
        }

        public void SetValue(int value)
        {
            // With MAX 3, 0 becomes 1 and 7 becomes 3; the constructor likewise lifts a max of 0
            // to 1.
            this.value = Math.Max(1, Math.Min(value, MAX));
        }

        public static implicit operator int(SpreadQuantity spreadQuantity)
        {
            return spreadQuantity.value;
        }
    }
}
