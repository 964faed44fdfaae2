/*
 * On enable, plays the background music with a level argument taken from the current stage state.
 */
using UnityEngine;

public class PlayStageBgm : MonoBehaviour
{
    [SerializeField] private SoundDataAsset soundDataAsset = null;
    [SerializeField] private float delay = 0;

    private void OnEnable()
    {
        int stageLevel;
        // Free mode always uses level 1. Otherwise the level is the week's stage number minus one,
        // so stage 3 gives 2.
        if (StageView.Instance.IsFreeMode == true)
        {
            stageLevel = 1;
        }
        else
        {
            stageLevel = StageManager.Instance.CurWeekInitData.stageNumber - 1;
        }
        SoundManager.Instance.PlayBGM(soundDataAsset, delay, true, stageLevel);
    }
}
