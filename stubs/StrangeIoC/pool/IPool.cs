// Stand-in for StrangeIoC (strange.extensions.pool.api.IPool).
using System;
using strange.framework.api;

namespace strange.extensions.pool.api
{
	public interface IPool : IManagedList
	{
		/// <summary>An available instance, or new ones made through instanceProvider when none is left.</summary>
		object GetInstance();
		void ReturnInstance(object value);
		IInstanceProvider instanceProvider { get; set; }
		Type poolType { get; set; }
		PoolInflationType inflationType { get; set; }
		PoolOverflowBehavior overflowBehavior { get; set; }
		/// <summary>The most instances the pool may hold; 0 means no limit.</summary>
		int size { get; set; }
		int available { get; }
	}
}
