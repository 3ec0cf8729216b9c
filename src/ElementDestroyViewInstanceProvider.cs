/*
 * Makes new copies of a stored GameObject for a pool. Every request, whatever type key it names,
 * clones the prototype under the given parent, or yields null when there is no prototype.
 */
using strange.framework.api;
using UnityEngine;

internal class ElementDestroyViewInstanceProvider : IInstanceProvider
{
	GameObject prototype;
	Transform parent;

	public ElementDestroyViewInstanceProvider(GameObject prototype, Transform parent)
	{
		this.prototype = prototype;
		this.parent = parent;
	}

	public T GetInstance<T>()
	{
		return (T)GetInstance(typeof(T));
	}

	public object GetInstance(System.Type key)
	{
		GameObject go = null;

		if (prototype != null)
		{
			go = GameObject.Instantiate(prototype, parent);
		}

		return go;
	}
}
