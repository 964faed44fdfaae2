using UnityEngine;

/// <summary>
/// The stage background prefabs, one per stage in stage order (index 0 is stage 1).
/// </summary>
[CreateAssetMenu(fileName = "StageBackgroundDataAsset", menuName = "Scriptable Object/StageBackgroundDataAsset", order = 1)]
public class StageBackgroundDataAsset : ScriptableObject
{
    public GameObject[] StageBackgroundPrefab;
}
