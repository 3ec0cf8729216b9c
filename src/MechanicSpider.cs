/*
 * Manages spiders and builds spider planks from a pool fetched in init, so CreateSpiderPlank
 * returns null until init has run. After each release, every spider in Elements is asked to try to
 * move. FindPlankNextToCell has the grid visit the elements next to a cell. It returns a random
 * plank among those with the highest charge for which ContainsSpider(null) is false.
 */
using strange.extensions.pool.api;
using System.Collections.Generic;
using UnityEngine;

public sealed class MechanicSpider : MechanicElementAbstract
{
	private IPool spiderPlankPool;
	private SpiderPlankVisitor spiderPlankVisitor;

	public MechanicSpider() : base(ElementType.SPIDER) 
	{
		spiderPlankVisitor = new SpiderPlankVisitor ();
	}

	public override void init ()
	{
		base.init ();
		spiderPlankPool = elementCreator.getElementPool(ElementType.SPIDER_PLANK);
	}

	public IElement CreateSpiderPlank(int charge = 2)
	{
		IElement spiderPlank = null;
		if (spiderPlankPool != null)
		{
			spiderPlank = spiderPlankPool.GetInstance () as IElement;
			if (spiderPlank is IElementResistible)
			{
				(spiderPlank as IElementResistible).initCharge (charge);
			}
		}
		return spiderPlank;
	}

	protected override bool onRetain ()
	{
		// Retain succeeds only while the mechanic tracks at least one element.
		return base.onRetain () && Elements.Count > 0;
	}

	protected override void onRelease ()
	{
		base.onRelease ();
		// The count is read once, before any spider moves.
		for (int i = 0, count = Elements.Count; i < count; i++)
		{
			var spider = Elements[i] as ElementSpider;
			if (spider != null)
			{
				spider.TryToMove ();
			}
		}
	}

	public ElementSpiderPlank FindPlankNextToCell(CellHolder cellHolder)
	{
		spiderPlankVisitor.Reset ();
		grid.AcceptNextToCell (spiderPlankVisitor, cellHolder);
		return spiderPlankVisitor.Random ();
	}

	private sealed class SpiderPlankVisitor : ElementVisitorInterface 
	{
		/// <summary>
		/// Holds the highest charge seen since Reset; plankList keeps only planks with exactly that
		/// charge.
		/// </summary>
		private int maxChargePlank;
		private List<ElementSpiderPlank> plankList = new List<ElementSpiderPlank> (4);

		public SpiderPlankVisitor(){	}

		public void Reset()
		{
			plankList.Clear ();
			maxChargePlank = 0;
		}

		public ElementSpiderPlank Random()
		{
			// Returns null when no qualifying plank was visited.
			ElementSpiderPlank plank = null;
			var plankCount = plankList.Count;
			if (plankCount > 0)
			{
				var randomIndex = UnityEngine.Random.Range (0, plankCount);
				plank = plankList [randomIndex];
			}
			return plank;
		}

		void ElementVisitorInterface.VisitElement (IElement element)
		{
			var plank = element as ElementSpiderPlank;
			if (plank != null)
			{
				if (!plank.ContainsSpider(null))
				{
					var plankCharge = plank.GetCharge();
					// A higher charge discards the earlier planks. For example, charges 1, 3, 3
					// leave two planks, and one is picked at random. Since the maximum starts at
					// 0, a charge-0 plank is still added.
					if (plankCharge > maxChargePlank)
					{
						Reset ();
						maxChargePlank = plankCharge;
					}
					if (plankCharge == maxChargePlank)
					{
						plankList.Add (plank);
					}
				}
			}
		}
	}
}
