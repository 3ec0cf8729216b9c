/*
 * Context startup flags, error kinds and keys, plus a view that carries its context.
 */
using System;

namespace strange.extensions.context.api
{
    public enum ContextEvent
    {
        START
    }

    public enum ContextExceptionType
    {
        NO_CONTEXT_VIEW,
        NO_MEDIATION_BINDER
    }

    public enum ContextKeys
    {
        CONTEXT,
        CONTEXT_VIEW,
        CONTEXT_DISPATCHER,
        CROSS_CONTEXT_DISPATCHER
    }

    /// <summary>
    /// AUTOMATIC is 0, meaning neither flag is set; MANUAL_MAPPING | MANUAL_LAUNCH gives 3 for
    /// both.
    /// </summary>
    [Flags]
    public enum ContextStartupFlags
    {
        AUTOMATIC = 0,
        MANUAL_MAPPING = 1,
        MANUAL_LAUNCH = 2
    }

    public interface IContextView : strange.extensions.mediation.api.IView
    {
        IContext context { get; set; }
    }
}
