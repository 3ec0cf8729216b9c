using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using strange.framework.api;

/// <summary>
/// A pool that hands out the instance that has waited longest. Adding an int makes that many new
/// instances through the instance provider, as ElementPool does; when none waits, GetInstance
/// makes one more (the INCREMENT inflation ElementDestroyViewPoolStore sets).
/// </summary>
public class QueuePool<T> : Pool, IPool<T>
{
    private Queue<object> waiting = new Queue<object>();

    public QueuePool() : base()
    {
        poolType = typeof(T);
    }

    T IPool<T>.GetInstance()
    {
        return (T) GetInstance();
    }

    public override object GetInstance()
    {
        if (waiting.Count == 0 && instanceProvider != null)
        {
            Add(1);
        }
        return waiting.Count > 0 ? waiting.Dequeue() : null;
    }

    public override void ReturnInstance(object value)
    {
        if (value != null && !waiting.Contains(value))
        {
            waiting.Enqueue(value);
        }
    }

    public override IManagedList Add(object value)
    {
        if (value is int && instanceProvider != null)
        {
            int instancesToAdd = (int) value;
            for (int i = 0; i < instancesToAdd; i++)
            {
                waiting.Enqueue(instanceProvider.GetInstance(poolType));
            }
        }
        else
        {
            waiting.Enqueue(value);
        }

        return this;
    }
}
