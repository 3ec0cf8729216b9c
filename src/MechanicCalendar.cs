/*
 * Handles calendar elements, which are cleared on every release while any exist. canClear adds a
 * check on top of the base rule. No cell the calendar covers may have a bush or stone on top, and
 * for a cage the element inside it is checked instead.
 */
using System;


public sealed class MechanicCalendar : MechanicElementAbstract
{
	public MechanicCalendar () : base (ElementType.CALENDAR) {}


	protected override bool onRetain ()
	{
		return base.onRetain () && (Elements.Count > 0);
	}


	protected override void onRelease ()
	{
		base.onRelease ();
		Elements.ForEach ((IElement element) => {
			element.clear (true);
		});
	}


	public override bool canClear (IElement element)
	{
		bool available = base.canClear (element);
		if (available) {
			CellRC checkRC = element.RC;
			// The footprint runs from RC over increasing row indexes and decreasing column
			// indexes, and stops at the first blocked cell. Example: size 2x2 at row 3, column 5
			// checks (3,5), (3,4), (4,5) and (4,4).
			for (int r = 0; available && (r < element.Size.height); r++) {
				checkRC.row = element.RC.row + r;
				for (int c = 0; available && (c < element.Size.width); c++) {
					checkRC.column = element.RC.column - c;
					available = CheckAboveCellOnClear (checkRC);
				}
			}
		}
		return available;
	}


	private bool CheckAboveCellOnClear (CellRC rc)
	{
		bool available = false;
		IElement element = grid.getTopElement (rc);
		IElementCageable cageable = element as IElementCageable;
		if (cageable != null) {
			element = cageable.getProtegee ();
		}

		// && binds tighter than ||, so a cell is available when it is empty or its top element is
		// neither bush nor stone.
		available = (element == null)
					|| (element.Type != ElementType.BLOCKER_BUSH)
					&& (element.Type != ElementType.BLOCKER_STONE);
		return available;
	}
}
