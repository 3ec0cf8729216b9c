// Stand-in for StrangeIoC (strange.extensions.injector.impl.InjectionBinding).
using System;
using strange.extensions.injector.api;
using strange.framework.impl;

namespace strange.extensions.injector.impl
{
	public class InjectionBinding : Binding, IInjectionBinding
	{
		internal InjectionBinder owner;
		internal object instance;     // the singleton, once made
		internal bool injected;       // a value is injected once
		internal bool toInject = true;

		public InjectionBinding(InjectionBinder owner, Type key) : base(key)
		{
			this.owner = owner;
			value = key;
		}

		public InjectionBindingType type { get; private set; }

		public IInjectionBinding To<T>()
		{
			return To(typeof(T));
		}

		public IInjectionBinding To(Type type)
		{
			value = type;
			return this;
		}

		public IInjectionBinding ToValue(object value)
		{
			this.value = value;
			type = InjectionBindingType.VALUE;
			return this;
		}

		public IInjectionBinding ToSingleton()
		{
			if (type != InjectionBindingType.VALUE)
				type = InjectionBindingType.SINGLETON;
			return this;
		}

		public IInjectionBinding ToName(object name)
		{
			this.name = name;
			return this;
		}

		public IInjectionBinding ToInject(bool value)
		{
			toInject = value;
			return this;
		}

		/// <summary>Moves this binding to the binder shared by all contexts.</summary>
		public IInjectionBinding CrossContext()
		{
			InjectionBinder shared = owner.CrossContextBinder as InjectionBinder;
			if (shared != null && shared != owner)
			{
				owner.Remove(this);
				owner = shared;
				shared.Add(this);
			}
			return this;
		}
	}
}
