/*
 * Spawns kakapo feathers from the top border and keeps kakapos in a separate group. FindKakapo
 * picks a random kakapo that can move upward one step. It moves or swaps that kakapo on the grid
 * and records each move in the shared ElementRouteMap. clear takes out of the group, and clears,
 * every kakapo that stands in its column's top cell.
 */
using strange.extensions.pool.api;
using System.Linq;
using UnityEngine;
public sealed class MechanicKakapoFeather : MechanicSpawnableAbstract
{
	/// <summary>
	/// Filled only by CreateKakapo, and emptied only by clear() when kakapos reach the top.
	/// </summary>
	private ElementList kakapoGroup = new ElementList ();

	[Inject(ElementType.KAKAPO)]
	public IPool kakapoPool
	{ get; set; }

	[Inject]
	public ElementRouteMap elementRouteMap
	{ get; set; }

	public MechanicKakapoFeather()
		: base(ElementType.KAKAPO_FEATHER, SpawningBorder.TOP)
	{	
	}

	public IElement createElement(ElementColor color)
	{
		var element = base.createElement();
		elementCreator.EnsureElementColor (element, color);
		return element;
	}

	public override IElement createElement()
	{
		return createElement(ElementColor.NONE);
	}

	public IElement CreateKakapo(ElementKakapo.Color color)
	{
		var kakapo = kakapoPool.GetInstance() as ElementKakapo;
		if (kakapo != null)
		{
			kakapo.SetColor(color);
			kakapoGroup.Add(kakapo);
		}
		return kakapo;
	}

	private bool CheckKakapoOnQuit(IElement element)
	{
		var quit = false;
		if (grid.ContainsElement(element))
		{
			var cellHolder = grid.GetColumnTopCell (element.RC.column);
			// A kakapo quits only when its holder is the top cell of its column; a kakapo that is
			// not on the grid never quits.
			quit = element.Holder == cellHolder;
		}
		return quit;
	}

	public override bool canClear(IElement element)
	{
		return element != null 
			&& element.Status == ElementStatus.FREE 
			&& base.canClear(element);
	}

	public override void clear()
	{
		var elementList = new ElementList ();
		var index = 0;
		// index advances only when nothing was removed, because RemoveAt shifts the next kakapo
		// into the same slot.
		while (index < kakapoGroup.Count)
		{
			var element = kakapoGroup [index];
			if (CheckKakapoOnQuit (element))
			{
				elementList.Add (element);
				kakapoGroup.RemoveAt (index);
			}
			else 
			{
				index++;
			}
		}
		if (elementList.Count > 0)
		{
			elementList.All (e => {
				return e.clear(true);
			});
			elementList.Clear ();
		}
	}

	public IElement FindKakapo()
	{
		IElement kakapo = null;
		if (kakapoGroup.Count > 0)
		{
			// Works on a copy so a kakapo with no route can be dropped without touching
			// kakapoGroup; each failure shrinks the copy, so there are at most group-count
			// attempts.
			var kakapoList = new ElementList (kakapoGroup);
			while (kakapo == null && kakapoList.Count > 0)
			{
				var index = Random.Range (0, kakapoList.Count);
				var element = kakapoList [index];
				// TryCreateKakapoRoute moves the kakapo on the grid as a side effect, so a
				// successful search already performs the step.
				if (TryCreateKakapoRoute (element)) 
				{
					kakapo = element;
				}
				else 
				{
					kakapoList.RemoveAt (index);
				}
			}
			kakapoList.Clear ();
		}
		return kakapo;
	}

	private bool TryCreateKakapoRoute(IElement kakapo)
	{
		var foundRoute = false;
		if (grid.ContainsElement (kakapo)) {
			var cellRC = kakapo.RC.up;
			// Walks up the column from the row above the kakapo and stops at the first success or
			// when the grid has no cell there. For example, a kakapo in row 5 first tries row 4. A
			// missing cell or a failed move or swap just continues one row higher.
			while (!foundRoute && grid.hasCell (cellRC)) {
				var cell = grid.getCell (cellRC);
				if (cell != null) {
					var element = grid.getElement (cell.RC, kakapo.Layer);
					if (element == null) {
						foundRoute = grid.moveElement (kakapo, new CellHolder (cellRC, kakapo.Layer));
						if (foundRoute) {
							// addRoutePoint reads kakapo.Holder, which after moveElement is the
							// new cell.
							elementRouteMap.addRoutePoint (kakapo);
						}
					} else if (element is IElementMovable) {
						foundRoute = grid.swapElement (kakapo, element);
						if (foundRoute) {
							elementRouteMap.addRoutePoint (element);
							elementRouteMap.addRoutePoint (kakapo);
						}
					} else {
						// A non-movable element blocks the path, so the kakapo's current holder is
						// recorded and the step counts as found without moving.
						elementRouteMap.addRoutePoint (kakapo);
						foundRoute = true;
					}
				}
				cellRC.row--;
			}
		}
		return foundRoute;
	}
}
