/*
 * Injection contracts: a binder that can reach a shared cross-context binder, a factory that
 * builds bound values, and the binding scopes and kinds.
 */
namespace strange.extensions.injector.api
{
    public interface ICrossContextInjectionBinder : IInjectionBinder, strange.framework.api.IInstanceProvider
    {
        IInjectionBinder CrossContextBinder { get; set; }
    }

    public interface IInjectorFactory
    {
        object Get(IInjectionBinding binding);
        /// <summary>
        /// This overload also passes constructor arguments to the factory.
        /// </summary>
        object Get(IInjectionBinding binding, object[] args);
    }

    public enum InjectionBindingScope
    {
        SINGLE_CONTEXT,
        CROSS_CONTEXT
    }

    public enum InjectionBindingType
    {
        DEFAULT,
        SINGLETON,
        VALUE
    }
}
