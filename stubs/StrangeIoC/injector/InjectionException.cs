// Stand-in for StrangeIoC (strange.extensions.injector.impl.InjectionException).
using System;

namespace strange.extensions.injector.impl
{
	public class InjectionException : Exception
	{
		/// <summary>
		/// Takes no exception type, unlike StrangeIoC's.
		/// </summary>
		public InjectionException(string message) : base(message)
		{
		}
	}
}
