/*
 * Each time the object is enabled, stops the current background music and then plays the optional
 * sound with no delay.
 */
using UnityEngine;

public class PlaySoundOnEnableWithBgmOff : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset = null;

    private void OnEnable()
    {
        SoundManager.Instance.StopBGM();
        // With no asset assigned, enabling only silences the music.
        if (soundDataAsset != null)
        {
            SoundManager.Instance.PlaySound(soundDataAsset, 0);
        }
    }
}
