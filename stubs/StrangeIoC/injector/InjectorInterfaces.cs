// Stand-in for StrangeIoC (strange.extensions.injector.api: IInjectionBinder, IInjectionBinding, IInjector).
using System;
using strange.framework.api;

namespace strange.extensions.injector.api
{
	public interface IInjectionBinder : IInstanceProvider
	{
		IInjector injector { get; }
		IInjectionBinding Bind<T>();
		IInjectionBinding Bind(Type key);
		/// <summary>The binding for the key and name, here or in the cross-context binder; null if none.</summary>
		IInjectionBinding GetBinding(Type key, object name = null);
		T GetInstance<T>(object name);
		object GetInstance(Type key, object name);
		void Unbind<T>(object name = null);
		void Unbind(Type key, object name = null);
	}

	public interface IInjectionBinding : IBinding
	{
		IInjectionBinding To<T>();
		IInjectionBinding To(Type type);
		IInjectionBinding ToValue(object value);
		IInjectionBinding ToSingleton();
		IInjectionBinding ToName(object name);
		IInjectionBinding ToInject(bool value);
		IInjectionBinding CrossContext();
	}

	public interface IInjector
	{
		/// <summary>Fills the [Inject] properties of target, then calls its [PostConstruct] methods.</summary>
		object Inject(object target);
		/// <summary>Calls the [Deconstruct] methods of target.</summary>
		void Uninject(object target);
	}
}
