// Stand-in for StrangeIoC (strange.framework.api: IBinder, IBinding, IInstanceProvider, IManagedList).
using System;

namespace strange.framework.api
{
	/// <summary>A binder holds bindings from a key (and optional name) to a value.</summary>
	public interface IBinder
	{
	}

	public interface IBinding
	{
		object key { get; }
		object name { get; }
		/// <summary>The bound Type, the bound value, or the key type when nothing was bound.</summary>
		object value { get; }
	}

	public interface IInstanceProvider
	{
		T GetInstance<T>();
		object GetInstance(Type key);
	}

	public interface IManagedList
	{
		IManagedList Add(object value);
	}
}
