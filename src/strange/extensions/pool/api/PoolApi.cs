/*
 * Pool contracts: a typed pool, poolable objects with retain and release, and settings for errors,
 * growth and overflow.
 */
namespace strange.extensions.pool.api
{
    public interface IPool<T> : IPool, strange.framework.api.IManagedList
    {
        T GetInstance();
    }

    public interface IPoolable
    {
        void Restore();
        void Retain();
        void Release();
        bool retain { get; }
    }

    public enum PoolExceptionType
    {
        OVERFLOW,
        TYPE_MISMATCH,
        NO_INSTANCE_PROVIDER
    }

    /// <summary>
    /// Growth strategy when empty: grow by one, or double the size.
    /// </summary>
    public enum PoolInflationType
    {
        INCREMENT,
        DOUBLE
    }

    public enum PoolOverflowBehavior
    {
        EXCEPTION,
        WARNING,
        IGNORE
    }
}
