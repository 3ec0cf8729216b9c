// Stand-in for StrangeIoC (strange.extensions.pool.impl: Pool, Pool<T>, PoolException).
using System;
using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.framework.api;

namespace strange.extensions.pool.impl
{
	public class PoolException : Exception
	{
		public PoolException(string message, PoolExceptionType type) : base(message)
		{
			this.type = type;
		}

		public PoolExceptionType type { get; private set; }
	}

	/// <summary>
	/// Keeps instances for reuse. When none is available, GetInstance makes one (INCREMENT) or as
	/// many as the pool holds (DOUBLE) through instanceProvider, up to size when size is not 0.
	/// The last instance given back is the first handed out.
	/// </summary>
	public class Pool : IPool
	{
		readonly HashSet<object> instances = new HashSet<object>(ReferenceEqualityComparer.Instance);
		protected readonly LinkedList<object> availableInstances = new LinkedList<object>();

		public Pool()
		{
		}

		public IInstanceProvider instanceProvider { get; set; }
		public Type poolType { get; set; }
		public PoolInflationType inflationType { get; set; }
		public PoolOverflowBehavior overflowBehavior { get; set; }
		public int size { get; set; }
		public int available { get { return availableInstances.Count; } }

		public virtual object GetInstance()
		{
			if (availableInstances.Count == 0)
			{
				if (instanceProvider == null)
					throw new PoolException("Pool of " + poolType + " is empty and has no instanceProvider.", PoolExceptionType.NO_INSTANCE_PROVIDER);
				int count = inflationType == PoolInflationType.DOUBLE ? Math.Max(1, instances.Count) : 1;
				if (size > 0)
					count = Math.Min(count, size - instances.Count);
				if (count <= 0)
				{
					string message = "Pool of " + poolType + " is full at " + size + " instances.";
					if (overflowBehavior == PoolOverflowBehavior.EXCEPTION)
						throw new PoolException(message, PoolExceptionType.OVERFLOW);
					if (overflowBehavior == PoolOverflowBehavior.WARNING)
						Console.Error.WriteLine("Warning: " + message);
					return null;
				}
				for (int i = 0; i < count; i++)
					addInstance(instanceProvider.GetInstance(poolType));
			}
			return takeAvailable();
		}

		/// <summary>Takes the last instance given back.</summary>
		private object takeAvailable()
		{
			object instance = availableInstances.Last.Value;
			availableInstances.RemoveLast();
			return instance;
		}

		/// <summary>Gives an instance back (calling Restore on an IPoolable) so it can be handed out again.</summary>
		public virtual void ReturnInstance(object value)
		{
			if (availableInstances.Contains(value))
				return;
			IPoolable poolable = value as IPoolable;
			if (poolable != null)
				poolable.Restore();
			addInstance(value);
		}

		/// <summary>Adds an instance to the pool, available at once.</summary>
		public virtual IManagedList Add(object value)
		{
			addInstance(value);
			return this;
		}

		void addInstance(object value)
		{
			instances.Add(value);
			availableInstances.AddLast(value);
		}
	}

	public class Pool<T> : Pool, IPool<T>
	{
		public Pool() : base()
		{
			poolType = typeof(T);
		}

		public new T GetInstance()
		{
			return (T)base.GetInstance();
		}
	}
}
