/*
 * Mediation contracts: a binder triggered by view lifecycle events, those events, and the errors
 * it reports.
 */
namespace strange.extensions.mediation.api
{
    public interface IMediationBinder : strange.framework.api.IBinder
    {
        /// <summary>
        /// Each call pairs one lifecycle event, such as AWAKE or DESTROYED, with the view it
        /// concerns.
        /// </summary>
        void Trigger(MediationEvent evt, IView view);
        IMediationBinding Bind<T>();
        IMediationBinding BindView<T>();
    }

    public enum MediationEvent
    {
        AWAKE,
        DESTROYED,
        ENABLED,
        DISABLED
    }

    public enum MediationExceptionType
    {
        NO_CONTEXT,
        MEDIATOR_VIEW_STACK_OVERFLOW,
        BINDING_RESOLVED_TO_NULL,
        NULL_MEDIATOR,
        IMPLICIT_BINDING_MEDIATOR_TYPE_IS_NULL,
        IMPLICIT_BINDING_VIEW_TYPE_IS_NULL,
        VIEW_NOT_ASSIGNABLE
    }
}
