// Stand-in for StrangeIoC (strange.extensions.mediation.impl.View).
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
	/// <summary>
	/// A MonoBehaviour that registers with the context of the nearest ContextView above it (itself
	/// included) when it wakes, or in Start if no context was there yet; the context injects it and
	/// makes its mediators. Enabling, disabling and destroying it are passed on to that context.
	/// </summary>
	public class View : MonoBehaviour, IView
	{
		public enum BubbleType
		{
			Add,
			Remove,
			Enable,
			Disable
		}

		// A property, so copying a view's fields does not copy it.
		public bool registeredWithContext { get; set; }

		private IContext registeredContext;
		private bool enabledNow;

		protected virtual void Awake()
		{
			if (!registeredWithContext)
				bubbleToContext(this, BubbleType.Add, false);
		}

		protected virtual void Start()
		{
			if (!registeredWithContext)
				bubbleToContext(this, BubbleType.Add, true);
		}

		protected virtual void OnEnable()
		{
			enabledNow = true;
			bubbleToContext(this, BubbleType.Enable, false);
		}

		protected virtual void OnDisable()
		{
			enabledNow = false;
			bubbleToContext(this, BubbleType.Disable, false);
		}

		protected virtual void OnDestroy()
		{
			bubbleToContext(this, BubbleType.Remove, false);
		}

		protected virtual void bubbleToContext(MonoBehaviour view, BubbleType type, bool finalTry)
		{
			if (type == BubbleType.Add)
			{
				IContext context = findContext(view.transform);
				if (context != null)
					registerWith(context);
				return;
			}
			if (!registeredWithContext)
				return;
			IContext target = registeredContext ?? findContext(view.transform);
			if (target == null)
				return;
			if (type == BubbleType.Remove)
				target.RemoveView(view);
			else if (type == BubbleType.Enable)
				target.EnableView(view);
			else
				target.DisableView(view);
		}

		/// <summary>
		/// Adds this view to the context; a view that is enabled already (registered after its
		/// OnEnable) is enabled there too, so its mediators hear of it.
		/// </summary>
		internal void registerWith(IContext context)
		{
			registeredWithContext = true;
			registeredContext = context;
			context.AddView(this);
			if (enabledNow)
				context.EnableView(this);
		}

		static IContext findContext(Transform transform)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				ContextView contextView = t.GetComponent<ContextView>();
				if (contextView != null && contextView.context != null)
					return contextView.context;
			}
			return null;
		}
	}
}
