/*
 * Pre-creates tagged sets of prefab copies and hands them out in rotation. Start builds one queue
 * per configured Pool, filled with inactive copies parented here. SpawnFromPool takes the front
 * copy, activates and places it, and puts it straight back at the rear. Each tag therefore cycles
 * through its copies, and can reuse one that is still active. Recycle parks an object here, off to
 * the side, and deactivates it; it stays in its queue throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour {
    /// <summary>
    /// Tag keys that callers pass to SpawnFromPool; they must match a Pool's tag.
    /// </summary>
    public const string strTagPsRainbowBeam = "ps-rainbow-beam";
    public const string strTagPsRainbowHit = "ps-rainbow-hit";
    public const string strTagPsRainbowGlow = "ps-rainbow-glow";

    public static ObjectPoolManager instance = null;

    /// <summary>
    /// One Inspector entry: a lookup tag, the prefab to copy, and how many copies to make up front.
    /// </summary>
    [System.Serializable]
    public class Pool
    {
        public string tag;
        public GameObject prefab;
        public int size;
    }
    public List<Pool> pools;
    public Dictionary<string, Queue<GameObject>> poolDictionary;

    Vector3 recyclePos = new Vector3(0, 1000f);
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        poolDictionary = new Dictionary<string, Queue<GameObject>>();
        foreach(Pool pool in pools)
        {
            Queue<GameObject> objectPool = new Queue<GameObject>();
            for (int i = 0; i < pool.size; ++i)
            {
                GameObject obj = Instantiate(pool.prefab);
                obj.transform.SetParent(transform);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }

            // Dictionary.Add throws on a repeated tag, so every Pool entry needs a distinct tag.
            poolDictionary.Add(pool.tag, objectPool);
        }
	}

    /// <summary>
    /// Needs Start to have run. An unknown tag logs a warning and returns null. A pool of size 0
    /// has an empty queue, so Dequeue throws.
    /// </summary>
    public GameObject SpawnFromPool(string tag, Vector3 position)
    {
        if (!poolDictionary.ContainsKey(tag))
        {
            Debug.LogWarning("Pool with tag " + tag + " doesn't exist.");
            return null;
        }

        GameObject objectToSpawn = poolDictionary[tag].Dequeue();

        objectToSpawn.SetActive(true);
        objectToSpawn.transform.position = position;

        // Objects with an IPooledObject component get OnObjectSpawn after being moved, so they can
        // reset themselves on every reuse.
        IPooledObject pooledObj = objectToSpawn.GetComponent<IPooledObject>();
        if (pooledObj != null)
        {
            pooledObj.OnObjectSpawn();
        }

        // Re-enqueuing at once makes the queue a ring. With size 3, the fourth spawn returns the
        // first object again.
        poolDictionary[tag].Enqueue(objectToSpawn);

        return objectToSpawn;
    }

    /// <summary>
    /// The object goes back under this manager, is moved to y = 1000 and is turned off. The next
    /// spawn reactivates and repositions it.
    /// </summary>
    public void Recycle(GameObject g) {
        g.transform.SetParent(transform);
        g.transform.position = recyclePos;
        g.SetActive(false);
    }

	
}
