using System;

using UnityEngine;

// 에셋 오른쪽 버튼
[CreateAssetMenu(fileName = "Data", menuName = "Scriptable Object/SoundDataAsset", order = 1)]
public class SoundDataAsset : ScriptableObject
{
    // Inspector창에서 설정하는 변수
    public AudioClip[] audioClips;
    /// <summary>
    /// 0.5 is the default volume; the inspector allows 0 to 2.
    /// </summary>
    [Range(0f, 2f)]
    public float volume = 0.5f;
}
