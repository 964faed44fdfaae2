/*
 * Plays the shared button sounds, looked up by name in SoundManager, on hover-enter and
 * press-down. hoverSound and pressSound turn each one off, and the false calls are ignored.
 */
using Steamworks;
using UnityEngine;

public class PlayCommonBtnSfx : MonoBehaviour
{
    [SerializeField]
    bool hoverSound = true;
    [SerializeField]
    bool pressSound = true;
    void OnHover(bool isOver)
    {
        if (isOver&&hoverSound)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_hover");
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed&&pressSound)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");
        }
    }
}
