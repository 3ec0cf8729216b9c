/*
 * Sends a view's registration events to the StrangeIoC context on the injected context-view object
 * rather than to the context the base class would look up, and falls back to the base behaviour
 * when that context can't be reached.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;

public abstract class MatchGameViewAbstract : View {
	[Inject(ContextKeys.CONTEXT_VIEW)]
	public GameObject contextViewGameObject { get; set; }

	/// <summary>
	/// Add, Remove, Enable and Disable go straight to the ContextView's context. Setting
	/// registeredWithContext on Add marks the view as registered. A null object, a missing
	/// ContextView component or any other bubble type leaves isBubbled false, and the base search
	/// runs.
	/// </summary>
	protected override void bubbleToContext (MonoBehaviour view, View.BubbleType type, bool finalTry)
	{
		bool isBubbled = false;

		if (contextViewGameObject != null) {
			ContextView contextView = contextViewGameObject.GetComponent<ContextView>();

			if (contextView != null) {
				IContext context = contextView.context;
				isBubbled = true;

				switch (type) {
				case View.BubbleType.Add:
					context.AddView(view);
					registeredWithContext = true;
					break;
				case View.BubbleType.Remove:
					context.RemoveView(view);
					break;
				case View.BubbleType.Enable:
					context.EnableView(view);
					break;
				case View.BubbleType.Disable:
					context.DisableView(view);
					break;
				default:
					isBubbled = false;
					break;
				}
			}
		}

		if (!isBubbled) {
			base.bubbleToContext(view, type, finalTry);
		}
	}
}
