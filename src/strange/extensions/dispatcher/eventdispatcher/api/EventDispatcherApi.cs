/*
 * Event callbacks with or without a payload, error kinds, and the event's type, target and data.
 */
namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EmptyCallback();

    /// <summary>
    /// The payload is the whole event, so handlers can read its type, target and data.
    /// </summary>
    public delegate void EventCallback(IEvent payload);

    public enum EventCallbackType
    {
        NO_ARGUMENTS,
        ONE_ARGUMENT,
        NOT_FOUND
    }

    public enum EventDispatcherExceptionType
    {
        EVENT_KEY_NULL,
        EVENT_TYPE_MISMATCH,
        TARGET_INVOCATION
    }

    public interface IEvent
    {
        object type { get; set; }
        IEventDispatcher target { get; set; }
        object data { get; set; }
    }
}
