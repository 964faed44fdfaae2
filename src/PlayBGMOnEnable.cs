/*
 * Each time this object is enabled, asks SoundManager to play soundDataAsset as background music
 * after delay seconds, looping when isBgmLoop is set.
 */
using UnityEngine;

public class PlayBGMOnEnable :MonoBehaviour
{
    [SerializeField]
    SoundDataAsset soundDataAsset;

    [SerializeField]
    bool isBgmLoop = true;

    [SerializeField]
    float delay;

    private void OnEnable()
    {
        SoundManager.Instance.PlayBGM(soundDataAsset, delay,isBgmLoop);
    }
}
