/// <summary>
/// Booster element that tries to activate when hit by any non-null sender other than itself.
/// Activation needs Active and an activator that is null, an IElementMovable or an IHandBooster,
/// and is then delegated to the injected BoosterCommand with the activator cast to IElement and an
/// optional target cell. Instantiation resets Active to true and FromBonusMode to false, and
/// boosters report IsShuffling as false.
/// </summary>
public abstract class ElementBoosterAbstract : ElementAbstract, IElementMovable, IBoostable
{
	private readonly BoosterType boosterType;

	public ElementBoosterAbstract(ElementType type, BoosterType boosterType) : base(type)
	{
		this.boosterType = boosterType;
	}

	[Inject(global::BoosterType.NONE)]
	public BoosterCommand booster { get; set; }

	public BoosterType BoosterType
	{
		get { return boosterType; }
	}

	public bool Active { get; set; }

    public bool FromBonusMode { get; set; }

	public override bool IsShuffling
	{
		get { return false; }
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		Active = true;
        FromBonusMode = false;
	}

	public override bool onHit(object sender)
	{
		bool done = false;
		if (sender != null && sender != this)
			done = activate(sender);
		return done;
	}

	public bool canActivate(object activator = null)
	{
		return Active && (activator == null || (activator is IElementMovable || activator is IHandBooster));
	}

	public bool activate(object activator = null, CellRC? rc = default(CellRC?))
	{
		bool done = false;
		if (canActivate(activator))
		    done = booster.activate(this, activator as IElement, rc);
		return done;
	}
}
