// Stand-in for StrangeIoC (strange.extensions.context.impl.ContextView).
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
	/// <summary>The MonoBehaviour at the root of a context: views below it register with its context.</summary>
	public class ContextView : MonoBehaviour, IContextView
	{
		public IContext context { get; set; }

		protected virtual void OnDestroy()
		{
			Context removed = context as Context;
			if (removed != null)
				removed.OnRemove();
		}
	}
}
