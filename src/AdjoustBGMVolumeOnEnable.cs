/*
 * Halves the background music volume while this object is enabled, and resumes it when the object
 * is disabled.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class AdjoustBGMVolumeOnEnable : MonoBehaviour {

    private void OnEnable()
    {
        SoundManager.Instance.SetBGMVolumeHalf();
    }

    private void OnDisable()
    {
        SoundManager.Instance.ResumeBGM();
    }
}
