/// <summary>
/// Spawns eggs from the top border and builds nests. An egg leaves play when it sits on an idle
/// nest, or when every cell below it down to the grid edge is missing. clear takes such eggs out,
/// clears them and has the nest catch them. When ElementEggNest.CLEAR_COMPLETE is set, nests at
/// full charge are queued at creation or through MarkNestToRemove and cleared on release. The queue
/// is emptied at the end of every release.
/// </summary>
public sealed class MechanicEggNest : MechanicSpawnableAbstract
{
	public MechanicEggNest () : base (ElementType.EGG, SpawningBorder.TOP) {}


	private ElementList nestsToRemove = new ElementList(10);


	public IElement CreateNest (int charge = 0)
	{
		IElement element = elementCreator.CreateNest (charge);
		if (ElementEggNest.CLEAR_COMPLETE) {
			MarkNestToRemove (element);
		}
		return element;
	}


	public void MarkNestToRemove(IElement element)
	{
		ElementEggNest nest = element as ElementEggNest;
		if ((nest != null) && (nest.GetCharge () == nest.MaxCharge)) {
			nestsToRemove.Add (element);
		}
	}


	public override void clear ()
	{
		int index = 0;
		while (index < Elements.Count) {
			IElement element = Elements[index];
			if (grid.ContainsElement (element)) {
				ElementEggNest nest = FindNestBelowEgg (element);
				bool clear = ((nest != null) && (nest.Status == ElementStatus.NONE));
				if (!clear) {
					clear = true;
					// The for loop has an empty body. It walks down from the cell below the egg
					// while positions stay in bounds and getCell returns null. Example: an egg in
					// the bottom row has no cell below, so clear stays true; an egg with a real
					// cell below gets false.
					for (CellRC checkRC = element.RC.down; clear && grid.hasCell (checkRC); clear = (grid.getCell (checkRC) == null), checkRC = checkRC.down) {
					}
				}
				if (clear) {
					// The mechanic is retained once for each egg taken out, before that egg's
					// clear runs.
					retain ();
					Elements.RemoveAt (index);

					element.clear (true);
					if (nest != null) {
						nest.CatchEgg (element);
					}
				} else {
					index++;
				}
			} else {
				index++;
			}
		}
	}


	private ElementEggNest FindNestBelowEgg (IElement egg)
	{
		ElementEggNest nest = null;
		if ((egg is ElementEgg) && Contains (egg) && grid.ContainsElement (egg)) {
			nest = grid.getTopElement (egg.RC.down) as ElementEggNest;
		} 
		return nest;
	}


	protected override void onRelease ()
	{
		base.onRelease ();
		if (ElementEggNest.CLEAR_COMPLETE) {
			int index = 0;
			while (index < nestsToRemove.Count) {
				ElementEggNest nest = nestsToRemove [index] as ElementEggNest;
				// A queued nest whose charge is no longer at its maximum is skipped here and then
				// dropped by the Clear below.
				if ((nest != null) && (nest.GetCharge () == nest.MaxCharge)) {
					nestsToRemove.RemoveAt (index);
					nest.clear (true);
				} else {
					index++;
				}
			}
		}
		nestsToRemove.Clear ();
	}
}
