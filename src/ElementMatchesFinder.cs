/*
 * Finds groups of matching elements, acting as a visitor over elements. FindAll visits every top
 * element with a minimum run of 3 and no filter. Parse visits only the given elements, with a
 * minimum of 1 and only those elements visible to scans. For each matchable element not yet
 * grouped, Find scans its row and merges the first crossing column found, or failing that scans
 * its column and merges the first crossing row. rowMatches and columnMatches are shared scratch
 * lists, so results are copied before they are stored, and matchedElements keeps any element out
 * of a second group.
 */
using System.Collections.Generic;
using System.Linq;

public sealed class ElementMatchesFinder : ElementVisitorInterface
{
	private ElementList filter;
	private const int MATCH_3 = 3;
	private const int ONE = 1;
	private const int CAPACITY = 10;
	private int minMatches = MATCH_3;
	private ElementList matchedElements;
	private List<ElementMatches> elementMatchesList;
	private ElementMatches rowMatches = new ElementMatches();
	private ElementMatches columnMatches = new ElementMatches();

	public ElementMatchesFinder()
	{
		filter = new ElementList();
		matchedElements = new ElementList(81);
	}

	[Inject]
	public Grid grid { get; set; }

	public List<ElementMatches> FindAll()
	{
		OnBegin();

		SetMinMatches(MATCH_3);
		SetFilter();

		grid.TopElementsAccept(this);

		OnComplete();

		return elementMatchesList;
	}
		
	public List<ElementMatches> Parse(ElementList elementList)
	{
		OnBegin();

		if (elementList != null)
		{
			SetMinMatches(ONE);
			SetFilter(elementList);

			foreach (IElement element in elementList)
			{
				if (element != null)
					element.Accept(this);
			}
		}

		OnComplete();
		return elementMatchesList;
	}

	private void OnBegin()
	{
		// A new list per run, so a list returned by an earlier run is not reused.
		elementMatchesList = new List<ElementMatches>(CAPACITY);
	}

	private void OnComplete()
	{
		// Restores the FindAll defaults and forgets grouped elements, so Parse settings do not
		// carry over into the next run.
		SetFilter();
		SetMinMatches(MATCH_3);
		matchedElements.Clear();
	}

	void ElementVisitorInterface.VisitElement(IElement element)
	{
		IElementMatchable elementMatchable = element as IElementMatchable;
		// Elements already placed in a group are skipped.
		if (elementMatchable != null && !matchedElements.Contains(element))
		{
			ElementMatches matches = Find(element);
			if (matches != null && matches.Success)
			{
				// A crossing run may reach into an earlier group; those elements stay there.
				matches.RemoveAll(e => matchedElements.Contains(e));
				// Copied because matches is a shared scratch list that the next Find overwrites.
				elementMatchesList.Add(matches.Copy());
				matchedElements.AddRange(matches);
			}
		}
	}

	public void SetMinMatches(int value)
	{
		// Clamped to at least 1, so a value of 0 or less becomes 1.
		minMatches = System.Math.Max(ONE, value);
	}

	public void SetFilter(ElementList elementList = null)
	{
		// A null or empty list removes the filter, which leaves every grid cell visible to scans.
		filter.Clear();
		if (elementList != null && elementList.Count > 0)
		{
			filter.AddRange(elementList);
		}
	}

	/// <summary>
	/// The row is tried first, and the column only when the row fails. The returned list is shared
	/// scratch that the next call overwrites. With a swap element, the scan treats the pattern as
	/// standing in the swap element's cell.
	/// </summary>
	public ElementMatches Find(IElement pattern, IElement swap = null)
	{
		ElementMatches matches = matchesInRowByColumns(pattern, swap);
		if (!matches.Success)
			matches = matchesInColumnByRows(pattern, swap);
		return matches;
	}

	private ElementMatches matchesInRowByColumns(IElement pattern, IElement swap)
	{
		ElementMatches rowMatches = matchesInRow(pattern, pattern, swap, minMatches);
		if (rowMatches.Success)
		{
			int index = -1;
			// The left scan adds the nearest cell first, so the row's left end stands just before
			// the pattern, or is the pattern when nothing lies left of it.
			int leftEnd = System.Math.Max(0, rowMatches.IndexOf(pattern) - 1);
			foreach (IElement element in rowMatches)
			{
				index++;
				// Crossing runs always need 3 elements, even when Parse has lowered minMatches to
				// 1.
				ElementMatches colMatches = matchesInColumn(element, pattern, swap, MATCH_3);
				if (colMatches.Success)
				{
					int visitedIndex = colMatches.FindIndex(e => e == element);
					// An L shape counts as L_SHAPE only when the crossing is at an end of both
					// runs, for example the corner of a 3x3 L. A T or plus stays HORIZONTAL.
					rowMatches.Shape = ((index == leftEnd || index == rowMatches.Count() - 1) && (visitedIndex == 0 || visitedIndex == colMatches.Count() - 1) ? MatchShape.L_SHAPE : MatchShape.HORIZONTAL);
					rowMatches.AddRange(colMatches.Except(new[] {element}));
					// Only the first crossing run found is merged.
					break;
				}
			}
		}

		return rowMatches;
	}

	private ElementMatches matchesInColumnByRows(IElement pattern, IElement swap)
	{
		ElementMatches colMatches = matchesInColumn(pattern, pattern, swap, minMatches);
		if (colMatches.Success)
		{
			int index = -1;
			// The upward scan adds the nearest cell first, so the column's top end stands just
			// before the pattern, or is the pattern when nothing lies above it.
			int topEnd = System.Math.Max(0, colMatches.IndexOf(pattern) - 1);
			foreach (IElement element in colMatches)
			{
				index++;

				ElementMatches rowMatches = matchesInRow(element, pattern, swap, MATCH_3);
				if (rowMatches.Success)
				{
					int visitedIndex = rowMatches.FindIndex(e => e == element);
					// The same end-of-both-runs rule applies, turning a vertical match into
					// L_SHAPE.
					colMatches.Shape = ((visitedIndex == 0 || visitedIndex == rowMatches.Count() - 1) && (index == topEnd || index == colMatches.Count() - 1) ? MatchShape.L_SHAPE : MatchShape.VERTICAL);
					colMatches.AddRange(rowMatches.Except(new[] {element}));
					break;
				}
			}
		}

		return colMatches;
	}

	private ElementMatches matchesInRow(IElement pattern, IElement swap, IElement swap2, int min)
	{
		rowMatches.Clear();
		rowMatches.Shape = MatchShape.HORIZONTAL;
		// This scan is given the pattern as swap and the caller's swap element as swap2. When
		// swap2 is non-null, the scan therefore starts from swap2's cell.
		IElement element = CastElement(pattern.Holder, swap, swap2);
		if (element != null)
		{
			CellHolder holder = element.Holder;
			for (int col = holder.rc.column - 1; col >= 0; col--)
			{
				IElement el = CastElement(new CellHolder(holder.rc.row, col, holder.layer), swap, swap2);
				IElementMatchable match = el as IElementMatchable;

				// A scan stops at the first empty, filtered-out, non-matchable or non-matching
				// cell; each matching neighbor adds itself.
				if (match == null || !match.Matches(pattern, rowMatches))
					break;
			}

			rowMatches.Add(pattern);

			for (int col = holder.rc.column + 1; col < grid.ColumnCount; col++)
			{
				IElement el = CastElement(new CellHolder(holder.rc.row, col, holder.layer), swap, swap2);
				IElementMatchable match = el as IElementMatchable;

				if (match == null || !match.Matches(pattern, rowMatches))
					break;
			}

			// A run shorter than min is emptied, so Success turns false. For example, with min 3,
			// the pattern and one neighbor make 2 and are cleared.
			if (rowMatches.Count < min) rowMatches.Clear();
		}

		return rowMatches;
	}

	private ElementMatches matchesInColumn(IElement pattern, IElement swap, IElement swap2, int min)
	{
		columnMatches.Clear();
		columnMatches.Shape = MatchShape.VERTICAL;

		CellHolder holder = CastElement(pattern.Holder, swap, swap2).Holder;
		for (int row = holder.rc.row - 1; row >= 0; row--)
		{
			IElement el = CastElement(new CellHolder(row, holder.rc.column, holder.layer), swap, swap2);
			IElementMatchable match = el as IElementMatchable;

			if (match == null || !match.Matches(pattern, columnMatches))
				break;
		}

		columnMatches.Add(pattern);

		for (int row = holder.rc.row + 1; row < grid.RowCount; row++)
		{
			IElement el = CastElement(new CellHolder(row, holder.rc.column, holder.layer), swap, swap2);
			IElementMatchable match = el as IElementMatchable;

			if (match == null || !match.Matches(pattern, columnMatches))
				break;
		}

		if (columnMatches.Count < min) columnMatches.Clear();
		return columnMatches;
	}

	private IElement CastElement(CellHolder holder, IElement swap, IElement swap2)
	{
		IElement element = null;
		// When both are given, asking for either one's cell returns the other, so scans see the
		// two as having traded places.
		if (swap != null && swap.Holder == holder && swap2 != null)
		{
			element = swap2;
		}
		else if (swap2 != null && swap2.Holder == holder && swap != null)
		{
			element = swap;
		}
		else
		{

			element = grid.getElement(holder);

			// With a filter set, elements outside it read as empty cells.
			if (filter.Count > 0 && !filter.Contains(element))
				element = null;
		}

		return element;
	}
}
