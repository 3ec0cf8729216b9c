// Stand-in for StrangeIoC (strange.extensions.context.api.IContext).
namespace strange.extensions.context.api
{
	/// <summary>A context takes the views below its context view: it injects and mediates them.</summary>
	public interface IContext
	{
		void AddView(object view);
		void RemoveView(object view);
		void EnableView(object view);
		void DisableView(object view);
	}
}
