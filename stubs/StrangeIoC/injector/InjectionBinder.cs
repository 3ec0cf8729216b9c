// Stand-in for StrangeIoC (strange.extensions.injector.impl.InjectionBinder).
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	/// <summary>
	/// Holds the bindings of one context. A lookup that finds nothing here asks the cross-context
	/// binder. A binding is resolved by the binder that holds it, so a cross-context binding is made
	/// and injected from the cross-context binder's bindings.
	/// </summary>
	public class InjectionBinder : ICrossContextInjectionBinder
	{
		readonly Dictionary<Type, List<InjectionBinding>> bindings = new Dictionary<Type, List<InjectionBinding>>();

		public InjectionBinder()
		{
			injector = new Injector(this);
		}

		public IInjector injector { get; private set; }
		public IInjectionBinder CrossContextBinder { get; set; }

		public IInjectionBinding Bind<T>()
		{
			return Bind(typeof(T));
		}

		public IInjectionBinding Bind(Type key)
		{
			InjectionBinding binding = new InjectionBinding(this, key);
			Add(binding);
			return binding;
		}

		internal void Add(InjectionBinding binding)
		{
			Type key = (Type)binding.key;
			List<InjectionBinding> list;
			if (!bindings.TryGetValue(key, out list))
				bindings[key] = list = new List<InjectionBinding>();
			list.Add(binding);
		}

		internal void Remove(InjectionBinding binding)
		{
			bindings[(Type)binding.key].Remove(binding);
		}

		public IInjectionBinding GetBinding(Type key, object name = null)
		{
			List<InjectionBinding> list;
			if (bindings.TryGetValue(key, out list))
			{
				// The latest binding for a key and name wins.
				for (int i = list.Count - 1; i >= 0; i--)
					if (Equals(list[i].name, name))
						return list[i];
			}
			if (CrossContextBinder != null && CrossContextBinder != this)
				return CrossContextBinder.GetBinding(key, name);
			return null;
		}

		public T GetInstance<T>()
		{
			return (T)GetInstance(typeof(T), null);
		}

		public T GetInstance<T>(object name)
		{
			return (T)GetInstance(typeof(T), name);
		}

		public object GetInstance(Type key)
		{
			return GetInstance(key, null);
		}

		public object GetInstance(Type key, object name)
		{
			InjectionBinding binding = GetBinding(key, name) as InjectionBinding;
			if (binding == null)
				throw new InjectionException("No binding for " + Describe(key, name) + ".");
			return binding.owner.Resolve(binding);
		}

		object Resolve(InjectionBinding binding)
		{
			switch (binding.type)
			{
				case InjectionBindingType.VALUE:
					if (binding.toInject && !binding.injected)
					{
						binding.injected = true;
						injector.Inject(binding.value);
					}
					return binding.value;
				case InjectionBindingType.SINGLETON:
					if (binding.instance == null)
					{
						// Held before injection, so a circular reference gets this same instance.
						binding.instance = Create(binding);
						injector.Inject(binding.instance);
					}
					return binding.instance;
				default:
					return injector.Inject(Create(binding));
			}
		}

		static object Create(InjectionBinding binding)
		{
			Type type = binding.value as Type;
			if (type == null || type.IsAbstract || type.IsInterface)
				throw new InjectionException("Cannot make an instance of " + binding.value + " for "
					+ Describe((Type)binding.key, binding.name) + ": bind it To a concrete class.");
			var constructor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (constructor == null)
				throw new InjectionException(type + " has no parameterless constructor.");
			return constructor.Invoke(System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		static string Describe(Type key, object name)
		{
			if (name == null)
				return key.ToString();
			return key + " named " + (name is Enum ? name.GetType().Name + "." + name : name);
		}

		public void Unbind<T>(object name = null)
		{
			Unbind(typeof(T), name);
		}

		/// <summary>Removes the bindings of a key and name; a singleton they made is released.</summary>
		public void Unbind(Type key, object name = null)
		{
			List<InjectionBinding> list;
			if (!bindings.TryGetValue(key, out list))
				return;
			foreach (InjectionBinding binding in list.FindAll(b => Equals(b.name, name)))
			{
				list.Remove(binding);
				Release(binding);
			}
		}

		/// <summary>Releases every singleton this binder made (its context is going away).</summary>
		internal void ReleaseAll()
		{
			foreach (List<InjectionBinding> list in bindings.Values)
				foreach (InjectionBinding binding in list)
					Release(binding);
		}

		void Release(InjectionBinding binding)
		{
			if (binding.instance != null)
			{
				object instance = binding.instance;
				binding.instance = null;
				injector.Uninject(instance);
			}
		}
	}
}
