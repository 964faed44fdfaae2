/*
 * Plays hoverSoundDataAsset when the pointer enters and pressSoundDataAsset on press-down, via
 * SoundManager. The false calls of OnHover and OnPress are ignored, as is any event whose asset is
 * unassigned.
 */
using Steamworks;
using UnityEngine;

public class PlayButtonSfx : MonoBehaviour
{
    [SerializeField]
    SoundDataAsset hoverSoundDataAsset;
    [SerializeField]
    SoundDataAsset pressSoundDataAsset;
    void OnHover(bool isOver)
    {
        if (isOver)
        {
            if(hoverSoundDataAsset == null) { return; }
            
            SoundManager.Instance.PlaySound(hoverSoundDataAsset);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            if(pressSoundDataAsset == null) { return; }
            SoundManager.Instance.PlaySound(pressSoundDataAsset);
        }
    }
}
