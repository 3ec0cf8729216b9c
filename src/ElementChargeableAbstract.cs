/// <summary>
/// Adds a Retain flag with idempotent retain and release. onRetain and onRelease fire only when the
/// flag actually changes, and each instantiation resets the flag to false.
/// </summary>
public abstract class ElementChargeableAbstract : ElementResistibleAbstract
{
    public ElementChargeableAbstract(ElementType elementType, int maxCharge = 0) : base(elementType, maxCharge)
    {
    }

    public bool Retain { get; private set; }

    public override void onInstantiated()
    {
        base.onInstantiated();
        Retain = false;
    }

    public void release()
    {
        if (Retain)
        {
            Retain = false;
            onRelease();
        }
    }

    protected virtual void onRelease()
    {
    }

    public void retain()
    {
        if (!Retain)
        {
            Retain = true;
            onRetain();
        }
    }

    protected virtual void onRetain()
    {
    }
}
