/*
 * Spawns bees from the top border and hands out bee-honey elements from a separate pool, keeping
 * the honey in its own group. canClear and clear dispatch on element type. Honey counts as
 * clearable only while it is in the group, and clearing it removes it from the group. Other types
 * use the base spawnable logic. init must run before spawnBeeHoney so that the honey pool is set,
 * and reset empties the group.
 */
using System.Collections.Generic;
using System.Linq;


public sealed class MechanicBeeHoney : MechanicSpawnableAbstract
{
	private readonly ElementType spreadType;
	private strange.extensions.pool.api.IPool spreadPool;
	private ElementList spreadGroup = new ElementList (10);


	public MechanicBeeHoney () : base (ElementType.BEE, SpawningBorder.TOP)
	{
		spreadType = ElementType.BEE_HONEY;
	}


	public override void init ()
	{
		base.init ();
		spreadPool = elementCreator.getElementPool (spreadType);
	}


	public IElement spawnBee ()
	{
		return createElement ();
	}


	public IElement spawnBeeHoney ()
	{
		// If the pool returns something that is not an IElement, the cast yields null and nothing
		// is added to the group.
		IElement element = spreadPool.GetInstance () as IElement;
		if (element != null) {
			spreadGroup.Add (element);
		}
		return element;
	}


	public override bool canClear (IElement element)
	{
		bool result = false;

		if (element != null) {
			if (element.Type == spreadType) {
				result = canClearBeeHoney (element);
			} else {
				result = base.canClear (element);
			}
		}
		return result;
	}


	public override bool clear (IElement element)
	{
		bool result = false;

		if (element != null) {
			if (element.Type == spreadType) {
				result = clearBeeHoney (element);
			} else {
				result = base.clear (element);
			}
		}
		return result;
	}


	private bool canClearBeeHoney (IElement element)
	{
		// Honey that was not handed out by spawnBeeHoney, or has already been cleared, is refused
		// here.
		return (element != null) && spreadGroup.Contains (element);
	}


	private bool clearBeeHoney (IElement element)
	{
		bool cleared = false;
		if (canClearBeeHoney (element)) {
			spreadGroup.Remove (element);
			cleared = true;
		}
		return cleared;
	}


	public override void reset ()
	{
		base.reset ();
		spreadGroup.Clear ();
	}
}
