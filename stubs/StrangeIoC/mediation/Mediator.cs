// Stand-in for StrangeIoC (strange.extensions.mediation.impl.Mediator).
using UnityEngine;

namespace strange.extensions.mediation.impl
{
	/// <summary>
	/// Added beside a view by the mediation binder, injected (its [Inject] property of the view's
	/// type gets that view), then told of the view's registration, enabling, disabling and removal.
	/// </summary>
	public class Mediator : MonoBehaviour
	{
		public virtual void PreRegister()
		{
		}

		public virtual void OnRegister()
		{
		}

		public virtual void OnRemove()
		{
		}

		public virtual void OnEnabled()
		{
		}

		public virtual void OnDisabled()
		{
		}
	}
}
