/*
 * Pops popups from the shared stack and hides them: only one when dismissAll is false, and all of
 * them otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public sealed class PopupDismissCommand
{
	[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
	public GameObject contextView { get; set; }

	[Inject]
	public Stack<PopupView> popups { get; set; }

	public void Execute(bool dismissAll)
	{
		while (popups.Count > 0)
		{
			PopupView popupView = popups.Pop();
			// Null or destroyed entries are discarded and do not count as the single dismissal.
			if (popupView)
			{
				popupView.Hide();

				if (!dismissAll)
				{
					break;
				}
			}
		}
	}
}
