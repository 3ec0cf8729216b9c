

/// <summary>
/// Spawns color-changing elements from the top border and keeps spawning enabled, ignoring the
/// value passed to SetSpawningEnabled. onRetain retains each of its elements that is not yet
/// retained and is still what the grid returns for its token. onRelease releases those that are
/// retained, idle and still on the grid, and then runs the base release.
/// </summary>
public sealed class MechanicColorChanging : MechanicSpawnableAbstract
{
	public MechanicColorChanging () : base (ElementType.COLOR_CHANGING, SpawningBorder.TOP) {}


	public override IElement createElement ()
	{
		return createElement (ElementColor.NONE);
	}


	/// <summary>
	/// The parameterless overload passes ElementColor.NONE; the colour is applied through the
	/// element creator.
	/// </summary>
	public IElement createElement (ElementColor color)
	{
		IElement element = base.createElement ();
		elementCreator.EnsureElementColor (element, color);

		return element;
	}


	protected override void SetSpawningEnabled (bool value = true)
	{
		base.SetSpawningEnabled (true);
	}


	protected override bool onRetain ()
	{
		for (int i = 0; i < Elements.Count; i++) {
			ElementColorChanging element = Elements [i] as ElementColorChanging;
			if (element != null
				&& !element.Retain
				&& grid.getElement (element.Token) == element) {
				element.retain ();
			}
		}

		return base.onRetain ();
	}


	protected override void onRelease ()
	{
		for (int i = 0; i < Elements.Count; i++) {
			ElementColorChanging element = Elements [i] as ElementColorChanging;
			if (element != null
				&& element.Retain
				&& element.Status == ElementStatus.NONE
				&& grid.getElement (element.Token) == element) {
				element.release ();
			}
		}

		base.onRelease ();
	}
}
