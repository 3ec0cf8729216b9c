// Stand-in for StrangeIoC (strange.extensions.mediation.impl.MediationBinder and MediationBinding).
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.framework.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
	public class MediationBinding : Binding, IMediationBinding
	{
		internal readonly List<Type> mediatorTypes = new List<Type>();

		public MediationBinding(Type viewType) : base(viewType)
		{
		}

		public IMediationBinding To<T>()
		{
			mediatorTypes.Add(typeof(T));
			value = typeof(T);
			return this;
		}
	}

	/// <summary>
	/// Binds a view type to the mediators made for each view of exactly that type, and runs their
	/// lifecycle as the context passes on the view's events.
	/// </summary>
	public class MediationBinder : IMediationBinder
	{
		readonly IInjectionBinder injectionBinder;
		readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();
		readonly Dictionary<IView, List<Mediator>> mediators = new Dictionary<IView, List<Mediator>>(ReferenceEqualityComparer.Instance);

		public MediationBinder(IInjectionBinder injectionBinder)
		{
			this.injectionBinder = injectionBinder;
		}

		public IMediationBinding Bind<T>()
		{
			MediationBinding binding;
			if (!bindings.TryGetValue(typeof(T), out binding))
				bindings[typeof(T)] = binding = new MediationBinding(typeof(T));
			return binding;
		}

		public IMediationBinding BindView<T>()
		{
			return Bind<T>();
		}

		public void Trigger(MediationEvent evt, IView view)
		{
			List<Mediator> list;
			switch (evt)
			{
				case MediationEvent.AWAKE:
					MediationBinding binding;
					if (mediators.ContainsKey(view) || !bindings.TryGetValue(view.GetType(), out binding))
						return;
					list = mediators[view] = new List<Mediator>();
					foreach (Type mediatorType in binding.mediatorTypes)
					{
						Mediator mediator = (Mediator)((Component)view).gameObject.AddComponent(mediatorType);
						list.Add(mediator);
						((Injector)injectionBinder.injector).Inject(mediator, view);
						mediator.PreRegister();
						mediator.OnRegister();
					}
					break;
				case MediationEvent.ENABLED:
					if (mediators.TryGetValue(view, out list))
						foreach (Mediator mediator in list)
							mediator.OnEnabled();
					break;
				case MediationEvent.DISABLED:
					if (mediators.TryGetValue(view, out list))
						foreach (Mediator mediator in list)
							mediator.OnDisabled();
					break;
				case MediationEvent.DESTROYED:
					if (mediators.TryGetValue(view, out list))
					{
						mediators.Remove(view);
						foreach (Mediator mediator in list)
						{
							mediator.OnRemove();
							UnityEngine.Object.Destroy(mediator);
						}
					}
					break;
			}
		}
	}
}
