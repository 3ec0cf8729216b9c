/*
 * Base for prefab providers: it builds a path under the prefab folder and loads it through
 * Resources. fetch returns defaultPrefab, which stays null unless a subclass assigns it.
 */
using System.IO;
using UnityEngine;

public abstract class PrefabProviderAbstract
{
    protected GameObject defaultPrefab;

    public PrefabProviderAbstract()
    {
        defaultPrefab = null;
    }

    protected virtual string GetPrefabPath(string name)
    {
        return Path.Combine("prefab", name);
    }

    protected GameObject LoadPrefab(string name)
    {
        string path = GetPrefabPath(name);
        GameObject prefab = Resources.Load<GameObject>(path);
		return prefab;
    }

	public void fetch(out GameObject prefab)
	{
		prefab = defaultPrefab;
	}
}
