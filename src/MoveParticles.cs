/*
 * Keeps a reusable set of copies of one prefab under this object, reachable through a static
 * instance set in Awake. Start creates poolAmount inactive copies. GetPooledObject returns the
 * first inactive one, or adds a new copy when all are busy and willGrow is set. Callers must
 * activate what they get, or the same object comes back on the next call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveParticles : MonoBehaviour {
    public static MoveParticles instance;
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
    /// Works only after Start has built the list. Returns null only when every copy is active and
    /// growth is off.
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
