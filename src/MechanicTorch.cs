/*
 * After each release, checks whether every tracked torch is on the grid with the lit charge. If
 * so, it enables torch clearing and clears all torches; canClear allows clearing only while that
 * flag holds.
 */
using System.Linq;
using UnityEngine;

public sealed class MechanicTorch : MechanicElementAbstract
{
	private bool torchClearingIsEnabled;

	public MechanicTorch() : base(ElementType.TORCH)
	{	
	}

	protected override void onRelease()
	{
		base.onRelease();
		torchClearingIsEnabled = CheckAllTorchesAreBurning ();
		if (torchClearingIsEnabled)
		{
			Elements.All (e => {
				return e.clear(true);
			});
		}
	}

	private bool CheckAllTorchesAreBurning()
	{
		var elementCount = 0;
		foreach (ElementTorch element in Elements)
		{
			if (element != null && grid.ContainsElement (element) && element.GetCharge () == ElementTorch.LIT_CHARGE)
			{
				elementCount++;
			}
		}
		// For example, 3 lit torches out of 4 gives false; an empty list gives 0 == 0, which is
		// true.
		return elementCount == Elements.Count;
	}

	public override bool canClear (IElement element)
	{
		return torchClearingIsEnabled && base.canClear (element);
	}

}
