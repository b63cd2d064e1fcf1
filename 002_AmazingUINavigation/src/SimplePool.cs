using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject pool keyed by prefab. Despawned instances are deactivated and kept, and Spawn hands
/// them out again before instantiating new ones.
/// </summary>
public static class SimplePool
{
    class Pool
    {
        public Stack<GameObject> inactive = new Stack<GameObject>();
    }

    static readonly Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();
    // Which pool each live instance came from, so Despawn knows where to put it back.
    static readonly Dictionary<GameObject, Pool> members = new Dictionary<GameObject, Pool>();

    /// <summary>
    /// Creates qty instances up front and puts them back inactive.
    /// </summary>
    public static void Preload(GameObject prefab, int qty)
    {
        List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < qty; i++)
        {
            objs.Add(Spawn(prefab, Vector3.zero, Quaternion.identity));
        }
        foreach (GameObject obj in objs)
        {
            Despawn(obj);
        }
    }

    public static GameObject Spawn(GameObject prefab, Vector3 pos)
    {
        return Spawn(prefab, pos, Quaternion.identity);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        if (!pools.TryGetValue(prefab, out Pool pool))
        {
            pool = new Pool();
            pools[prefab] = pool;
        }

        GameObject obj = null;
        // Instances destroyed while pooled (scene change, destroyed parent) compare equal to null
        // and are skipped.
        while (pool.inactive.Count > 0 && obj == null)
        {
            obj = pool.inactive.Pop();
        }

        if (obj == null)
        {
            obj = Object.Instantiate(prefab, pos, rot);
            obj.name = prefab.name;
            members[obj] = pool;
            return obj;
        }

        // A reused object leaves whatever it was attached to in its last life.
        obj.transform.SetParent(null);
        obj.transform.position = pos;
        obj.transform.rotation = rot;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Pooled objects are deactivated and kept for the next Spawn; objects that never came from
    /// the pool are destroyed.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        if (obj == null) return;
        if (members.TryGetValue(obj, out Pool pool))
        {
            // Despawning twice would hand the same object out twice.
            if (!obj.activeSelf && pool.inactive.Contains(obj)) return;
            obj.SetActive(false);
            pool.inactive.Push(obj);
        }
        else
        {
            Object.Destroy(obj);
        }
    }
}
