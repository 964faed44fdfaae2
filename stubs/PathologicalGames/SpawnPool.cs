// Stand-in for PoolManager (PathologicalGames.SpawnPool, PrefabPool, PoolManager): spawns and despawns real instances, reusing despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        // Prefabs by name, as the pool knows them.
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        void Awake()
        {
            if (poolName.Length == 0) poolName = gameObject.name;
            PoolManager.Pools[poolName] = this;
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools.Add(prefabPool);
            prefabs[prefabPool.prefab.name] = prefabPool.prefab;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                var instance = Instantiate(prefabPool.prefab.gameObject, transform).transform;
                instance.name = prefabPool.prefab.name;
                instance.gameObject.SetActive(false);
                prefabPool.despawned.Add(instance);
            }
        }

        public Transform Spawn(string prefabName)
        {
            var pool = prefabPools.Find(p => p.prefab.name == prefabName);
            if (pool == null) { Debug.LogError($"SpawnPool {poolName}: no prefab named {prefabName}"); return null; }
            return Spawn(pool);
        }

        public Transform Spawn(GameObject prefab)
        {
            var pool = prefabPools.Find(p => p.prefab == prefab.transform);
            if (pool == null) CreatePrefabPool(pool = new PrefabPool(prefab.transform));
            return Spawn(pool);
        }

        Transform Spawn(PrefabPool pool)
        {
            Transform instance;
            if (pool.despawned.Count > 0)
            {
                instance = pool.despawned[0];
                pool.despawned.RemoveAt(0);
            }
            else
            {
                instance = Instantiate(pool.prefab.gameObject, transform).transform;
                instance.name = pool.prefab.name;
            }
            pool.spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public bool IsSpawned(Transform instance) => prefabPools.Exists(p => p.spawned.Contains(instance));

        public void Despawn(Transform instance)
        {
            var pool = prefabPools.Find(p => p.spawned.Contains(instance));
            if (pool == null) { Debug.LogWarning($"SpawnPool {poolName}: {instance.name} was not spawned here"); return; }
            pool.spawned.Remove(instance);
            pool.despawned.Add(instance);
            instance.gameObject.SetActive(false);
        }
    }

    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // A pool that a scene would hold but the blank scene lacks is made on first use.
        public SpawnPool this[string poolName]
        {
            get
            {
                // An absent or destroyed pool is replaced by a new empty one, unlike PoolManager,
                // which throws on a pool name it does not hold. A misspelled name therefore gives
                // an empty pool rather than an error.
                if (!pools.TryGetValue(poolName, out var pool) || pool == null)
                {
                    pool = new GameObject(poolName).AddComponent<SpawnPool>();
                    pools[poolName] = pool;
                }
                return pool;
            }
            set => pools[poolName] = value;
        }
    }
}
