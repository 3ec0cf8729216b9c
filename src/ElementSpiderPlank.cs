/*
 * Plank with up to two charges that carries at most one spider and keeps the spider's link back to
 * it in step.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSpiderPlank : ElementResistibleAbstract
{
	public const byte MAX_CHARGE = 2;

	private ElementSpider spider;

	public ElementSpiderPlank()
		: base(ElementType.SPIDER_PLANK, MAX_CHARGE)
	{
		spider = null;
	}

	[Inject(ElementType.SPIDER_PLANK)]
	public override IPool elementPool { get; set; }

	public bool ContainsSpider(ElementSpider testSpider = null)
	{
		return spider != null && (testSpider == null || spider == testSpider);
	}

	public ElementSpider GetSpider()
	{
		return spider;
	}

	public bool SetSpider(ElementSpider newSpider = null)
	{
		var created = false;

		// Null detaches the current spider; a spider attaches only to an empty plank, and only
		// that case returns true. A direct swap from one spider to another does nothing.
		if (spider != null && newSpider == null)
		{
			spider.SetPlank(null);
			spider = null;
		}
		else if (spider == null && newSpider != null)
		{
			spider = newSpider;
			spider.SetPlank(this);
			created = true;
		}

		return created;
	}

	protected override bool resist(IElement activator = null)
	{
		var ret = true;
		// The base resist runs when there is no spider or charge remains. A drained plank carrying
		// a spider removes itself, puts the spider into its cell as MOVING, has the view clear the
		// plank and scores it.
		if (spider == null || GetCharge() > 0)
		{
			ret = base.resist(activator);
		}
		else
		{
			// Copied to a local because clearOut sets the field to null.
			var spider = this.spider;
			clear(false);
			// Read before clearOut so the spider can be set into the plank's own cell.
			var holder = Holder;
			clearOut();
			grid.setElement(spider, holder);
			spider.Status = ElementStatus.MOVING;
			activeElementList.Retain(spider);
			viewInterface.ClearElement(Token, null);
			scoreMeter.score(this, true);
			ret = false;
		}
		return ret;
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		if (spider != null)
		{
			data.child = spider.toElementData();
		}
		return data;
	}

	public override void clearOut()
	{
		base.clearOut();
		if (spider != null)
		{
			spider.SetPlank(null);
			spider = null;
		}
	}
}
