using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Loads Spine skeleton data assets by file name from Resources and keeps each one once loaded.
/// </summary>
public static class SpineLoader
{
    private const string SpineFolder = "Spines/";

    private static Dictionary<string, SkeletonDataAsset> _loaded = new Dictionary<string, SkeletonDataAsset>();

    /// <summary>
    /// Looks in Spines/{name}/{name}_SkeletonData first, then Spines/{name}. Returns null (and
    /// logs) when the name is empty or nothing is found; a miss is not cached.
    /// </summary>
    public static SkeletonDataAsset LoadSkeletonDataAssetByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogError("SpineLoader - Empty Skeleton Name");
            return null;
        }

        SkeletonDataAsset asset;
        if (_loaded.TryGetValue(name, out asset) && asset != null)
            return asset;

        asset = Resources.Load<SkeletonDataAsset>(SpineFolder + name + "/" + name + "_SkeletonData");
        if (asset == null)
            asset = Resources.Load<SkeletonDataAsset>(SpineFolder + name);

        if (asset == null)
        {
            Debug.LogErrorFormat("SpineLoader - Can't Load SkeletonDataAsset - {0}", name);
            return null;
        }

        _loaded[name] = asset;
        return asset;
    }
}
