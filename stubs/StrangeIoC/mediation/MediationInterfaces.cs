// Stand-in for StrangeIoC (strange.extensions.mediation.api: IView, IMediationBinding).
using strange.framework.api;

namespace strange.extensions.mediation.api
{
	/// <summary>A component that a context injects and mediates.</summary>
	public interface IView
	{
	}

	public interface IMediationBinding : IBinding
	{
		/// <summary>The Mediator class made for each view of the bound type.</summary>
		IMediationBinding To<T>();
	}
}
