using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns UI and effect objects through the ResourceManager pool. Prefabs named by a Resources
/// path are loaded once and kept.
/// </summary>
public static class UILoader
{
    private static Dictionary<string, GameObject> _prefabsByPath = new Dictionary<string, GameObject>();

    /// <summary>
    /// Returns the spawned instance's transform, at the scene root and active; null when the
    /// prefab is missing.
    /// </summary>
    public static Transform Spawn(GameObject prefab)
    {
        if (prefab == null)
        {
            Debug.LogError("UILoader - Invalid Prefab");
            return null;
        }

        Transform trans = ResourceManager.Instance.Spawn(prefab);
        if (trans != null)
            trans.gameObject.SetActive(true);

        return trans;
    }

    public static Transform SpawnByPath(string path)
    {
        GameObject prefab;
        if (!_prefabsByPath.TryGetValue(path, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogErrorFormat("UILoader - Can't Load Prefab - {0}", path);
                return null;
            }
            _prefabsByPath[path] = prefab;
        }

        return Spawn(prefab);
    }

    /// <summary>
    /// Hands a spawned object back to the pool, which hides it for reuse.
    /// </summary>
    public static void Despawn(Transform trans)
    {
        if (trans == null)
            return;

        ResourceManager.Instance.Despawn(trans);
    }
}
