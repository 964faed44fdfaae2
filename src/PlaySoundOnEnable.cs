/*
 * Each time the object is enabled, plays the serialized sound after the delay, either as a
 * one-shot sound or as looping background music depending on isBgm.
 */
using UnityEngine;

public class PlaySoundOnEnable : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset = null;
    [SerializeField] private float delay = 0;
    [SerializeField] private bool isBgm;

    private void OnEnable()
    {
        if (isBgm == false)
        {
            SoundManager.Instance.PlaySound(soundDataAsset, delay);
        }
        else
        {
            // The background music path passes the fixed extra arguments true and 0.
            SoundManager.Instance.PlayBGM(soundDataAsset, delay, true, 0);
        }
    }
}
