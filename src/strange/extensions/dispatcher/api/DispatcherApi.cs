/*
 * Dispatching takes an event key with optional data; trigger providers hold a list of
 * triggerables.
 */
namespace strange.extensions.dispatcher.api
{
    public enum DispatcherExceptionType
    {
        NULL_FACTORY,
        ILLEGAL_CALLBACK_HANDLER
    }

    public interface IDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
    }

    public interface ITriggerProvider
    {
        void AddTriggerable(ITriggerable target);
        void RemoveTriggerable(ITriggerable target);
        int Triggerables { get; }
    }

    public interface ITriggerable
    {
        /// <summary>
        /// Both forms return bool, so a triggerable reports the outcome back to its provider.
        /// </summary>
        bool Trigger<T>(object data);
        bool Trigger(object key, object data);
    }
}
