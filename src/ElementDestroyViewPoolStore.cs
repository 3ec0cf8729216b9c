/*
 * Keeps one pool of GameObject copies for each view prototype and creates it on the first request,
 * with an instance provider that clones the prototype under the given parent. Later calls for the
 * same prototype return the cached pool, so their parent and capacity arguments have no effect.
 */
using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.extensions.pool.impl;

using UnityEngine;

public sealed class ElementDestroyViewPoolStore
{
	//"Hashcode of the prototype" to "the prototype's pool"
	Dictionary<int, IPool<GameObject>> poolMap;

	public ElementDestroyViewPoolStore()
	{
		poolMap = new Dictionary<int, IPool<GameObject>>(8);
	}

	public IPool<GameObject> GetPool(ElementDestroyView prototype, Transform parent, int capacity = 0)
	{
		IPool<GameObject> pool = null;

		// A null prototype, or one whose gameObject is null, yields null and caches nothing.
		if (prototype != null)
		{
			int key = prototype.GetHashCode();
			poolMap.TryGetValue(key, out pool);
			if (pool == null)
			{
				GameObject prototypeGameObject = prototype.gameObject;
				if (prototypeGameObject != null)
				{
					pool = new QueuePool<GameObject>();
					ElementDestroyViewInstanceProvider instanceProvider = new ElementDestroyViewInstanceProvider(prototypeGameObject, parent);
					pool.instanceProvider = instanceProvider;
					// INCREMENT makes the pool add one new instance whenever it runs out.
					pool.inflationType = PoolInflationType.INCREMENT;
					if (capacity > 0)
					{
						pool.Add(capacity);
					}
					poolMap[key] = pool;
				}
			}
		}

		return pool;
	}
}
