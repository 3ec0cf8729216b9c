// Stand-in for StrangeIoC (strange.framework.impl.Binding, the common part of injection and mediation bindings).
using strange.framework.api;

namespace strange.framework.impl
{
	public class Binding : IBinding
	{
		public Binding(object key)
		{
			this.key = key;
		}

		public object key { get; protected set; }
		public object name { get; protected set; }
		public object value { get; protected set; }
	}
}
