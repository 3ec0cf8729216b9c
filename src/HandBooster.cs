/*
 * Defines boosters that check whether an activator may trigger them and then pass it to an
 * injected BoosterCommand. It also defines a per-type amount record and a single current selection
 * that keeps the view informed. Each concrete booster gets its command through an injection named
 * by its own BoosterType, and colorable ones pick a random color after injection.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;

public abstract class HandBoosterAbstract : IHandBooster, IBoostable
{
    private readonly BoosterType boosterType;

    public HandBoosterAbstract (BoosterType boosterType)
    {
        this.boosterType = boosterType;
        this.Active = true;
    }

    public virtual BoosterCommand booster { get; set; }

    public BoosterType BoosterType
    {
        get { return boosterType; }
    }

    public bool Active { get; set; }

    /// <summary>
    /// An activator qualifies only when this booster is active and the activator is an IElement
    /// that is itself active if boostable. It must also be none of the listed element types, and
    /// not a torch holding LIT_CHARGE.
    /// </summary>
    public virtual bool canActivate (object activator = null)
    {
        var boostableActivator = activator as IBoostable;
        return this.Active && (boostableActivator == null || boostableActivator.Active) &&
            activator is IElement &&
        !(activator is ElementSinkerAbstract)
        && !(activator is ElementBlockerStoneHead)
        && !(activator is ElementColorFlower)
        && !(activator is ElementBeeHoney)
        && !(activator is ElementJelly)
        && !(activator is ElementTorch && (activator as ElementTorch).GetCharge () == ElementTorch.LIT_CHARGE);
    }

    /// <summary>
    /// Runs the command only after canActivate passes; rc is passed through unchanged and may be
    /// null.
    /// </summary>
    public bool activate (object activator = null, CellRC? rc = null)
    {
        bool activated = false;
        if (this.canActivate(activator))
        {
            activated = booster.activate (this, activator as IElement, rc);
        }
        return activated;
    }

    public bool FromBonusMode { get; set; }
}

/// <summary>
/// Keeps a count for one booster type. increase and expend default to one unit and put no bound on
/// the result.
/// </summary>
public class HandBoosterAsset :  IPlayerAsset
{
    public HandBoosterAsset(int amount, BoosterType handBoosterType)
    {
        this.Amount = amount;
        this.HandBoosterType = handBoosterType;
    }

    public int Amount { get; protected set; }

    public BoosterType HandBoosterType { get; protected set; }

    public void increase(int amount = 1)
    {
        this.Amount += amount;
    }

    public void expend(int amount = 1)
    {
        this.Amount -= amount;
    }

    public void setAmount (int amount)
    {
        this.Amount = amount;
    }
}

public class HandBoosterAssets : Dictionary<BoosterType,HandBoosterAsset>
{
    public HandBoosterAssets () : base ()
    {
    }
}

public class HandBoosterSelection
{
    private BoosterType handBoosterType;

    public HandBoosterSelection ()
    {
        this.handBoosterType = BoosterType.NONE;
    }

    [Inject]
    public ViewInterface viewInterface { get; set; }

    /// <summary>
    /// On a real change, tells the view the old type is deselected and then the new one selected;
    /// NONE is never reported.
    /// </summary>
    public BoosterType Value
    {
        get { return this.handBoosterType; }
        set
        {
            if (this.handBoosterType != value)
            {
                if (!this.IsEmpty)
                {
                    this.viewInterface.handBoosterSelected (this.handBoosterType, false);
                }

                this.handBoosterType = value;

                if (!this.IsEmpty)
                {
                    this.viewInterface.handBoosterSelected (this.handBoosterType, true);
                }
            }
        }
    }

    public bool IsEmpty
    {
        get { return this.handBoosterType == BoosterType.NONE; }
    }

    /// <summary>
    /// Setting NONE deselects the current type in the view, if there is one.
    /// </summary>
    public void clear ()
    {
        this.Value = BoosterType.NONE;
    }
}

public class HandBoosterFox : HandBoosterAbstract
{
    public HandBoosterFox () : base (BoosterType.FOX)
    {
    }

    [Inject(BoosterType.FOX)]
    public override BoosterCommand booster { get; set; }
}

public class HandBoosterStripeHorizontal : HandBoosterColorableAbstract
{
    public HandBoosterStripeHorizontal () : base (BoosterType.BIRD)
    {
    }

    [Inject(BoosterType.BIRD)]
    public override BoosterCommand booster { get; set; }
}

public class HandBoosterStripeVertical : HandBoosterColorableAbstract
{
    public HandBoosterStripeVertical () : base (BoosterType.OCTOPUS)
    {
    }

    [Inject(BoosterType.OCTOPUS)]
    public override BoosterCommand booster { get; set; }
}

/// <summary>
/// Color stays NONE until the container calls init after injection, which replaces it with a random
/// color from elementCreator. Subclasses override booster to inject their own named command.
/// </summary>
public abstract class HandBoosterColorableAbstract : HandBoosterAbstract, IElementColorable
{
    public HandBoosterColorableAbstract (BoosterType boosterType) : base (boosterType)
    {
        this.Color = ElementColor.NONE; //dummy color
    }

    [Inject(BoosterType.NONE)]
    public override BoosterCommand booster { get; set; }

    public ElementColor Color { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    [PostConstruct]
    public void init ()
    {
        this.Color = this.elementCreator.RandomColor ();
    }
}

public class HandBoosterSuperColor : HandBoosterAbstract
{
    public HandBoosterSuperColor () : base (BoosterType.SUPER_COLOR)
    {
    }

    [Inject(BoosterType.SUPER_COLOR)]
    public override BoosterCommand booster { get; set; }

    /// <summary>
    /// Beyond the base rules, the activator must be exactly one of boostable and colorable. A
    /// boostable, non-colorable activator passes, as does a colorable, non-boostable one that is
    /// not resistible; an activator that is both fails.
    /// </summary>
    public override bool canActivate (object activator = null)
    {
        bool activate = base.canActivate(activator);
        if (activate)
        {
            var activatorAsBoostable = activator as IBoostable;
            var activatorAsColorable = activator as IElementColorable;

            activate = (activatorAsBoostable != null && activatorAsColorable == null) ||
            (activatorAsBoostable == null && activatorAsColorable != null && !(activator is IElementResistible));
        }
        
        return activate;
    }
}
