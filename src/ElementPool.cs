/*
 * Pools for Strange IoC. ElementPool calls onInstantiated on each instance it hands out, and an
 * integer passed to Add creates that many new instances through the instance provider. The generic
 * pool adds a typed GetInstance. ElementInstanceProvider resolves instances from the injection
 * binder under its fixed element type.
 */
using strange.extensions.pool.impl;
using strange.extensions.pool.api;
using strange.extensions.injector.api;
using strange.framework.api;

public class ElementPool<T>: ElementPool, IPool<T> where T : IElement
{
    public ElementPool():base()
    {
        poolType = typeof(T);
    }

    new public T GetInstance()
    {
        return (T) base.GetInstance();
    }
}

public class ElementPool : Pool
{
    public ElementPool() : base()
    {
    }

    public override object GetInstance()
    {
        object element = base.GetInstance();
        if (element is IElement)
            (element as IElement).onInstantiated();
        return element;
    }

    public override strange.framework.api.IManagedList Add(object value)
    {
        // An int is read as a count only when an instance provider is set; otherwise the value is
        // passed to the base Add as it is.
        if (value is int && instanceProvider != null)
        {
            int instancesToAdd = (int) value;
            for (int i = 0; i < instancesToAdd; i++)
            {
                base.Add(instanceProvider.GetInstance(poolType));
            }
        }
        else
        {
            base.Add(value);
        }

        return this;
    }
}

internal class ElementInstanceProvider : IInstanceProvider
{
    private IInjectionBinder injectionBinder;
    private ElementType elementType;

    public ElementInstanceProvider(ElementType elementType, IInjectionBinder injectionBinder)
    {
        this.elementType = elementType;
        this.injectionBinder = injectionBinder;
    }

    public T GetInstance<T>()
    {
        return (T) GetInstance(typeof (T));
    }

    /// <summary>
    /// The requested type is ignored and the stored element type is used as the key; with no binder
    /// the result is null.
    /// </summary>
    public object GetInstance(System.Type key)
    {
        IElement element = null;
        if (injectionBinder != null)
        {
            element = injectionBinder.GetInstance<IElement>(elementType);
        }
        return element;
    }
}
