/*
 * Base for sinkers spawned from the top border. A sinker is clearable when the base allows it, it
 * is on the grid, and no grid entry lies below it in its column. clear collects every clearable
 * sinker, retains the mechanic, removes them from Elements and clears each.
 */
using System.Collections.Generic;
using System.Linq;

public abstract class MechanicSinker : MechanicSpawnableAbstract
{
	public MechanicSinker (ElementType elementType) : base(elementType, SpawningBorder.TOP)
	{	
	}

	public override void clear ()
	{
		var elementList = new ElementList ();
		foreach (var element in Elements)
		{
			if (canClear(element))
			{
				elementList.Add (element);
			}
		}
		if (elementList.Count > 0)
		{
			retain ();
			// Elements is rebuilt before the sinkers are cleared, so cleared sinkers are no longer
			// tracked.
			var elementListToRemain = Elements.Except (elementList).ToList ();
			Elements.Clear ();
			Elements.AddRange (elementListToRemain);
			elementList.All (e => {
				return e.clear(true);
			});
		}
	}

	public override bool canClear(IElement element)
	{
		var clearable = false;
		if (base.canClear(element) 
			&& grid.ContainsElement (element))
		{
			var underElementIsFound = false;
			// Scans from the row below down to RowCount - 1. With 9 rows, a sinker in row 7 checks
			// only row 8, and a sinker in the bottom row always passes.
			for (int i = element.RC.row + 1; //under row
			     !underElementIsFound && i < grid.RowCount;
			     i++)
			{
				underElementIsFound = grid [i, element.RC.column] != null;
			}
			clearable = !underElementIsFound;
		}
		return clearable;
	}
}
