// Stand-in for StrangeIoC: types that the project's api files (src/strange/extensions/*/api) name but
// the game never uses, so they carry no members (IEventDispatcher, ReflectedAttribute, BasePromise).

namespace strange.extensions.dispatcher.eventdispatcher.api
{
	/// <summary>Named by IEvent.target; the game dispatches no events.</summary>
	public interface IEventDispatcher
	{
	}
}

namespace strange.extensions.reflector.api
{
	/// <summary>Named by IReflectedClass.Setters; the stand-in's injector reflects on its own.</summary>
	public class ReflectedAttribute
	{
	}
}

namespace strange.extensions.promise.impl
{
	/// <summary>Named by IBasePromise.State; the game makes no promises.</summary>
	public class BasePromise
	{
		public enum PromiseState
		{
			Pending,
			Fulfilled,
			Failed
		}
	}
}
