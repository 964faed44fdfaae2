/*
 * Starts soundDataAsset as a looping sound of _soundType whenever this object is enabled, passing
 * this object to SoundManager. StopLoopSound refers to the loop only by the asset's name.
 */
using UnityEngine;

public class PlayLoopSoundOnEnable : MonoBehaviour

{
    [SerializeField]
    SoundDataAsset soundDataAsset;

    [SerializeField]
    SoundType _soundType = SoundType.SFX;
    private void OnEnable()
    {
        StartLoopSound();
        
    }
    public void StartLoopSound()
    {
        SoundManager.Instance.PlayLoopSound(soundDataAsset,_soundType,this.gameObject);
    }
    public void StopLoopSound()
    {
        SoundManager.Instance.StopLoopSound(soundDataAsset.name);
    }
}
