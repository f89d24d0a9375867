// Stand-in for the Fast Pool object-pool asset (FastPool, FastPoolManager): small working replacement.
using System.Collections.Generic;
using UnityEngine;

public static class FastPoolManager
{
    private static readonly Dictionary<int, FastPool> s_Pools = new Dictionary<int, FastPool>();

    /// <summary>The pool with that id, created (for that prefab) on the first call.</summary>
    public static FastPool GetPool(int id, GameObject prefab, bool createIfNotExists = true)
    {
        if (!s_Pools.TryGetValue(id, out FastPool pool) && createIfNotExists)
        {
            pool = new FastPool(prefab);
            s_Pools.Add(id, pool);
        }
        return pool;
    }

    /// <summary>Called by the engine on scene unload: pools belong to the loaded scene.</summary>
    internal static void ClearPools() => s_Pools.Clear();
}

public class FastPool
{
    private readonly GameObject m_Prefab;
    private readonly List<GameObject> m_Cache = new List<GameObject>();

    internal FastPool(GameObject prefab)
    {
        m_Prefab = prefab;
    }

    public GameObject FastInstantiate(Transform parent = null)
    {
        GameObject go = TakeCached();
        if (go == null)
        {
            go = Object.Instantiate(m_Prefab, parent);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(true);
        return go;
    }

    public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject go = TakeCached();
        if (go == null)
        {
            go = Object.Instantiate(m_Prefab, position, rotation, parent);
        }
        else
        {
            go.transform.SetParent(parent);
            go.transform.position = position;
            go.transform.rotation = rotation;
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>Deactivates the object and keeps it for reuse.</summary>
    public void FastDestroy(GameObject sceneObject)
    {
        if (sceneObject == null)
        {
            return;
        }
        sceneObject.SetActive(false);
        if (!m_Cache.Contains(sceneObject))
        {
            m_Cache.Add(sceneObject);
        }
    }

    /// <summary>The last kept copy that still exists, or null.</summary>
    private GameObject TakeCached()
    {
        while (m_Cache.Count > 0)
        {
            GameObject go = m_Cache[m_Cache.Count - 1];
            m_Cache.RemoveAt(m_Cache.Count - 1);
            if (go != null)
            {
                return go;
            }
        }
        return null;
    }
}
