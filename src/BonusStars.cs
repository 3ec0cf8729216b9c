/*
 * Keeps a reusable set of copies of one prefab, parented under this object, and exposes itself
 * through a static instance set in Awake. Start creates poolAmount inactive copies.
 * GetPooledObject hands out the first inactive one, or makes a new one when none is free and
 * willGrow is set. The returned object is still inactive, so the caller must activate it;
 * otherwise the next call returns the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusStars : MonoBehaviour {
    public static BonusStars instance;

    public GameObject pooledObject;
    private List<GameObject> pooledObjects;
    public int poolAmount = 2;
    public bool willGrow = true;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        pooledObjects = new List<GameObject>();
        for(int i = 0; i < poolAmount; ++i)
        {
            GameObject obj = Instantiate(pooledObject, transform);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
	}

    /// <summary>
    /// Needs Start to have run first. Before that pooledObjects is null and the Count read throws.
    /// Returns null only when every copy is active and willGrow is false.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for(int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
                return pooledObjects[i];
        }

        if (willGrow)
        {
            GameObject obj = Instantiate(pooledObject, transform);
            pooledObjects.Add(obj);
            obj.SetActive(false);
            return obj;
        }
        return null;
    }
	
}
