/*
 * Keeps one lazily created object that pools prefab instances through a PathologicalGames
 * SpawnPool. The first read of Instance builds a host object, and its Awake creates a child pool.
 * Spawn takes an instance from that pool and detaches it into the scene root. Despawn puts it back
 * under the pool, so callers can hand back only transforms this pool gave out.
 */
using PathologicalGames;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    SpawnPool _pool = null;

    /// <summary>
    /// Set only by the Instance getter, which creates the host object the first time it finds this
    /// null.
    /// </summary>
    static ResourceManager _instance;
    static int uid = 0;
    public static ResourceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("~ResourceManager");
                _instance = go.AddComponent<ResourceManager>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Each read bumps the shared counter first, so the first pool is named with suffix 1, the next
    /// with 2, and so on.
    /// </summary>
    static int Pool_Uid
    {
        get
        {
            uid += 1;
            return uid;
        }
    }
    /// <summary>
    /// AddComponent runs Awake at once, so the pool already exists when the Instance getter
    /// returns. The null check keeps a second Awake from building another pool.
    /// </summary>
    private void Awake()
    {
        if (_pool == null)
        {
            GameObject go = new GameObject($"ResourcePool_{Pool_Uid}");
            _pool = go.AddComponent<SpawnPool>();
            // The pool takes its host object's name, which the counter keeps unique across pools
            // made here.
            _pool.poolName = go.name;
            _pool.transform.SetParent(transform);
        }
    }
    public Transform Spawn(GameObject prefab)
    {
        if (prefab == null)
        {
            Debug.LogError("Invalid Prefab");
            return null;
        }
        Transform trans = _pool.Spawn(prefab);
        if (trans == null)
        {
            Debug.LogError("Failed to Spawn Resource");
            return null;
        }
        else
            trans.transform.SetParent(null);
        return trans;
    }
    public void Despawn(Transform trans)
    {
        if (trans == null)
        {
            Debug.LogError("Invalid Instance's Transform");
            return;
        }
        // Transforms this pool did not spawn, or already despawned ones, are logged and ignored.
        if (!_pool.IsSpawned(trans))
        {
            Debug.Log(trans.name + " is not pooling object");
            return;
        }
        // Reparenting before Despawn undoes the detach done in Spawn, so idle instances sit under
        // the pool again.
        trans.SetParent(_pool.transform);
        _pool.Despawn(trans);
    }
}
