/*
 * When this object is disabled, plays soundDataAsset after delay seconds: as a one-shot sound, or
 * as looping background music when isBgm is set.
 */
using UnityEngine;

public class PlaySoundOnDisable : MonoBehaviour
{
    [SerializeField]
    SoundDataAsset soundDataAsset;

    [SerializeField]
    float delay;

    [SerializeField]
    bool isBgm;


    private void OnDisable()
    {
        if (!isBgm)
            SoundManager.Instance.PlaySound(soundDataAsset, delay);
        else
            SoundManager.Instance.PlayBGM(soundDataAsset, delay,true);

    }
}
