/*
 * Manages ice and ice generators, which share the Elements list. On each release, one element is
 * turned into ice unless an ice was cleared or RetainIce was called since the last release; in
 * that case the flag is only reset. To spread, it tries random members of Elements, up to 81
 * times, and asks the grid for the next replaceable element from that member's cell. It then wraps
 * the found element as the new ice's protegee and runs the replace command.
 */
using strange.extensions.pool.api;
using System.Linq;
using UnityEngine;
public sealed class MechanicIce : MechanicElementAbstract
{
	private bool iceIsRetained;

	[Inject(ElementType.ICE_GENERATOR)]
	public IPool iceGeneratorPool
	{ get; set; }

	[Inject]
	public ElementReplaceCommand elementReplaceCommand
	{ get; set; }

	public MechanicIce() : base(ElementType.ICE)
	{	
	}

	public override bool canClear (IElement element)
	{
		return (element is ElementIce) && base.canClear (element);
	}

	public override bool clear (IElement element)
	{
		var clearingIsDone = base.clear (element);	
		if (clearingIsDone)
		{
			iceIsRetained = true;
		}
		return clearingIsDone;
	}

	public ElementIce createIce()
	{
		return createElement() as ElementIce;
	}

	public ElementIceGenerator createIceGenerator()
	{
		// Generators come from their own injected pool but are added to Elements, so spreadIce can
		// also start from a generator's cell.
		var iceGenerator = iceGeneratorPool.GetInstance() as ElementIceGenerator;
		if (iceGenerator != null)
		{
			Elements.Add(iceGenerator);
		}
		return iceGenerator;
	}

	public void RetainIce()
	{
		iceIsRetained = true;
	}

	protected override void onRelease()
	{
		base.onRelease ();
		if (iceIsRetained)
		{
			iceIsRetained = false;
		}
		else
		{
			spreadIce();
		}
	}

	private void spreadIce()
	{
		var freezingElement = findFreezingElement();
		if (freezingElement != null)
		{
			var iceElement = createIce();
			if (iceElement != null)
			{
				iceElement.setProtegee(freezingElement);
				elementReplaceCommand.setReplacement(freezingElement, iceElement, false);
				elementReplaceCommand.Execute ();
			}
		}
	}

	private IElement findFreezingElement()
	{
		IElement freezingElement = null;
		var iteration = 0;
		var count = Elements.Count ();
		// The cap of 81 tries ends the loop when no sampled element has a replaceable neighbour;
		// in that case null is returned and nothing freezes.
		while (count > 0 && freezingElement == null && iteration < 81)
		{
			iteration++;
			var index = Random.Range (0, count);
			var element = Elements.ElementAt (index);
			if (element != null)
			{	
				freezingElement = grid.FindNextReplaceableElement (element.RC);
			}
		}
		return freezingElement;
	}
}
