/*
 * Command errors, a pool key, and a binder that hands out per-type pools and toggles pooling.
 */
namespace strange.extensions.command.api
{
    public enum CommandExceptionType
    {
        NULL_BINDING,
        BAD_CONSTRUCTOR
    }

    public enum CommandKeys
    {
        COMMAND_POOL
    }

    public interface IPooledCommandBinder
    {
        strange.extensions.pool.impl.Pool<T> GetPool<T>();
        bool usePooling { get; set; }
    }
}
