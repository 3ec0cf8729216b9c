/*
 * Drives butterflies that enter at the bottom border and climb the grid, one release at a time.
 * onRetain resets the set of butterflies moved this turn. onRelease first moves existing
 * butterflies upward, then spawns new ones into the bottom cells of spawnable columns. It then
 * marks every routed element MOVING, retains it and notifies the view. clear removes butterflies
 * that sit in their column's top cell without having moved this turn; each is retained, cleared
 * out and shown flying away. All routes go through the shared ElementRouteMap.
 */
using System;
using UnityEngine;


public sealed class MechanicButterfly : MechanicSpawnableAbstract
{
	/// <summary>
	/// Butterflies routed during the current turn. onRetain empties it and MoveElements fills it,
	/// so a butterfly that has only just reached the top is not removed in the same turn.
	/// </summary>
	private ElementList movedButterflies;


	public MechanicButterfly () : base (ElementType.BUTTERFLY, SpawningBorder.BOTTOM)
	{
		movedButterflies = new global::ElementList ();
	}


	#region Injectables
	[Inject]
	public ElementRouteMap elementRouteMap { get; set; }


	[Inject]
	public ActiveElementList activeElementList { get; set; }
	#endregion


	#region Creator
	public IElement createElement (ElementColor color)
	{
		IElement element = base.createElement ();
		elementCreator.EnsureElementColor (element, color);
		return element;
	}


	public override IElement createElement ()
	{
		return createElement (ElementColor.NONE);
	}
	#endregion


	#region Clearing
	private bool CheckElementOnQuit (IElement element)
	{
		bool check = false;
		// A butterfly quits only if it is still on the grid, was not moved this turn and sits in
		// the top cell of its column.
		if (!movedButterflies.Contains (element) &&
			grid.ContainsElement (element)) {
			CellHolder columnTopCellHolder = grid.GetColumnTopCell (element.RC.column);
			check = element.Holder == columnTopCellHolder;
		}
		return check;
	}


	public override bool canClear (IElement element)
	{
		// Only idle butterflies (status NONE) may be cleared, on top of the base rule.
		return element != null
			&& (element.Status == ElementStatus.NONE)
			&& base.canClear (element);
	}


	public override void clear ()
	{
		ElementList clearList = new ElementList ();
		int index = 0;
		
		// The index advances only when nothing was removed, because RemoveAt shifts the next
		// element into the current slot.
		while (index < Elements.Count) {

			IElement element = Elements [index];
			if (CheckElementOnQuit (element)) {
				clearList.Add (element);
				Elements.RemoveAt (index);
			} else {
				index++;
			}
		}

		// Every quitting butterfly is taken out of Elements before any of them is cleared out.
		if (clearList.Count > 0) {
			foreach (IElement element in clearList) {
				element.Status = ElementStatus.CLEARING;
				activeElementList.Retain (element);

				element.clearOut ();
				viewInterface.FlyAwayElement (element.Token);
			}
			clearList.Clear ();
		}
	}
	#endregion


	private void SpawnElements ()
	{
		// One random roll is shared by every column this turn.
		float rnd = UnityEngine.Random.Range (0f, 1f);
		for (int i = 0, length = grid.ColumnCount; i < length; i++) {
			if (IsColumnSpawnable (i))
			{
				IElement element = null;
				CellHolder columnBottomCellHolder = grid.GetColumnBottomCell (i);
				
				IElement topElement = grid.getElement (columnBottomCellHolder);
				// The column is skipped when its bottom cell holds an element that the grid does
				// not allow to be replaced.
				bool isHolderReplaceable = ((topElement == null) || grid.AssertReplaceableElement (topElement));
				if (!isHolderReplaceable) {
					continue;
				}
				
				// Spawning is retried until a butterfly forms no match, and the column is given up
				// if Spawn returns null. With an empty bottom cell the candidate is placed first
				// so HasMatches can test it in position. With an occupied cell it is tested
				// against the existing element and placed only after that element is removed.
				while (element == null) {
					element = Spawn (columnBottomCellHolder.rc, rnd);
					if (element == null) {
						break;
					}
					
					bool hasMatches = false;
					if (topElement != null) {
						hasMatches = grid.HasMatches (element, topElement);
					} else {
						grid.setElement (element, columnBottomCellHolder);
						hasMatches = grid.HasMatches (element);
					}
					
					if (hasMatches) {
						element.clearOut ();
						element = null;
					}
				}
				
				if (element != null) {
					// The replaced bottom element is cleared out, deleted from the view and
					// dropped from the route map before the butterfly takes its place.
					if (topElement != null) {
						topElement.clearOut ();
						viewInterface.DeleteElement (topElement.Token);
						elementRouteMap.RemoveElementRoute (topElement);
						grid.setElement (element, columnBottomCellHolder);
					}

					// The route starts one row below the bottom cell and ends on the bottom cell,
					// so the new butterfly animates into place.
					CellHolder columnBelowCellHolder = columnBottomCellHolder;
					columnBelowCellHolder.rc.row++;
					elementRouteMap.addRoutePoint (element, columnBelowCellHolder);
					elementRouteMap.addRoutePoint (element, columnBottomCellHolder);
				}
			}
		}
	}
	
	
	private void MoveElements ()
	{
		for (int i = 0, icount = Elements.Count; i < icount; i++) {
			ElementButterfly butterfly = Elements [i] as ElementButterfly;
			if (butterfly != null && TryRouteElement (butterfly)) {
				movedButterflies.Add (butterfly);
			}
		}
	}
	
	
	protected override bool onRetain ()
	{
		movedButterflies.Clear ();
		// Retain succeeds only when the base agrees and there are butterflies to move or the
		// concurrent limit still allows spawning.
		return base.onRetain () && ((Elements.Count > 0) || (getConcurrentLimit () > 0));
	}
	
	
	protected override void onRelease ()
	{
		base.onRelease ();
		MoveElements ();
		SpawnElements ();
		
		bool isRouted = false;
		// Runs after moving and spawning, so newly spawned butterflies are retained as MOVING too;
		// onElementMoved fires once if any route exists.
		for (int i = 0, length = elementRouteMap.Count (); i < length; i++) {
			ElementRouteMap.ElementRouteData data = elementRouteMap.getElementRoute (i);
			if (data.element != null) {
				data.element.Status = ElementStatus.MOVING;
				activeElementList.Retain (data.element);
				isRouted = true;
			}
		}
		
		if (isRouted) {
			viewInterface.onElementMoved (false);
		}
	}
	
	
	/// <summary>
	/// The scan works upward from the cell above the butterfly. Cells where getCell returns null
	/// are stepped over. An empty cell takes the butterfly, and a movable element swaps places with
	/// it. Any other element stops the scan and records the butterfly's current position as its
	/// route point; this still counts as routed. Example: butterfly at row 5, no cell at row 4, row
	/// 3 empty, so it moves to row 3. If the move fails, the scan keeps going upward.
	/// </summary>
	private bool TryRouteElement (IElement butterfly)
	{
		bool isRouted = false;
		
		if (grid.ContainsElement (butterfly)) {
			CellRC upperRC = butterfly.RC.up;
			while (!isRouted && grid.hasCell (upperRC)) {
				Grid.Cell upperCell = grid.getCell (upperRC);
				if (upperCell != null) {
					IElement upperElement = grid.getElement (upperCell.RC, butterfly.Layer);
					if (upperElement == null) {
						isRouted = grid.moveElement (butterfly, new CellHolder (upperRC, butterfly.Layer));
						if (isRouted) {
							elementRouteMap.addRoutePoint (butterfly);
						}
					} else if (upperElement is IElementMovable) {
						isRouted = grid.swapElement (butterfly, upperElement);
						if (isRouted) {
							elementRouteMap.addRoutePoint (butterfly);
							elementRouteMap.addRoutePoint (upperElement);
						}
					} else {
						elementRouteMap.addRoutePoint (butterfly);
						isRouted = true;
					}
				}
				upperRC.row--;
			}
		}
		return isRouted;
	}
}
