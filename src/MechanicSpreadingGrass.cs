/*
 * Spreads grass, of type SPREADING_JELLY, onto cells hit by boosters or matches. A hit counts only
 * if the sender is a booster or a match group and an existing grass element stands in one of the
 * target cells. Match targets come from the match's elements, and booster targets come from the
 * passed list. Grass is placed in the SUBSTATE layer of empty cells: first at a clearing booster's
 * cell, then at each target cell whose top element is a booster or a simple element.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class MechanicSpreadingGrass : MechanicElementAbstract
{
	private CellRCList targetCells = new CellRCList();

	public MechanicSpreadingGrass() : base(ElementType.SPREADING_JELLY)
	{		
	}

	/// <summary>
	/// Grass made through this path is released right away.
	/// </summary>
	public override IElement createElement()
	{
		var spreadingGrass = base.createElement() as ElementSpreadingGrass;
		if (spreadingGrass != null)
		{
			spreadingGrass.release ();	
		}
		return spreadingGrass;
	}

	private bool Validate(object sender, CellRCList rcList)
	{
		var validated = false;
		if (rcList != null && rcList.Count > 0 && Elements.Count > 0)
		{
			if (sender is IBoostable || sender is ElementMatches)
			{
				targetCells.Clear ();
				if (sender is ElementMatches)
				{
					foreach (IElement element in sender as ElementMatches)
					{
						targetCells.Add (element.RC);
					}
				}
				else
				{
					targetCells.AddRange (rcList);
				}
				foreach (IElement element in Elements)
				{
					// The assignment keeps the result, so the loop stops at the first grass
					// element standing on a target cell.
					if (validated = targetCells.Contains(element.RC))
					{ break; }
				}
			}
		}
		return validated;
	}

	public void AcceptHit(object sender, CellRCList rcList)
	{
		if (Validate (sender, rcList))
		{
			// booster first
			var booster = sender as IElement;
			if (sender is IBoostable && booster != null && 
				booster.Status == ElementStatus.CLEARING)
			{
				var jellySpread = SpreadJelly (booster.RC);
				if (jellySpread != null)
				{
					jellySpread.release ();
					// The booster's cell is dropped from the targets so the loop below does not
					// visit it again.
					targetCells.Remove (jellySpread.RC);	
				}
			}
			// other elements
			foreach (CellRC rc in targetCells)
			{
				var element = grid.getTopElement (rc);
				if (element is IBoostable || element is ElementSimple)
				{
					var jellySpread = SpreadJelly (rc);
					// Grass under an element that is not clearing stays unreleased; it is released
					// only when the element above it is being cleared.
					if (jellySpread != null && element.Status == ElementStatus.CLEARING)
					{
						jellySpread.release ();	
					}
				}	
			}
		}
		// The targets are cleared on every call, even when validation fails.
		targetCells.Clear ();
	}

	private ElementSpreadingGrass SpreadJelly(CellRC rc)
	{
		ElementSpreadingGrass spread = null;
		var cellHolder = new CellHolder(rc, ElementLayer.SUBSTATE);
		var expectedEmptyElement = grid.getElement (cellHolder);
		if (expectedEmptyElement == null)
		{
			spread = base.createElement() as ElementSpreadingGrass;
			if (spread != null)
			{
				grid.setElement (spread, cellHolder);
			}
		}
		return spread;
	}
}
