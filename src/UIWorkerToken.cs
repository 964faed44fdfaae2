/*
 * Renders one worker wisp token across four states. It toggles the selected and reserved overlays
 * and switches the base sprite between _normal and _disabled. SetWispState clears all overlays
 * first, then compares the new state with the stored previous one. Going from USING to NORMAL, or
 * from RESERVED to USING, plays the emphasis effect and scale tween. DisableActiveFx lets callers
 * clear that effect afterward.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class UIWorkerToken : MonoBehaviour
{
    [SerializeField]
    private string _namePrefix = "stageview_wisp";
    [SerializeField] protected UISprite _wispImg;
    [SerializeField] protected UISprite _wispSelected;
    [SerializeField] protected UISprite _wispReserved;
    [SerializeField] protected UISprite _wispActiveFx;

    /// <summary>
    /// Starts at the enum's default value, so the first call compares against that value.
    /// </summary>
    private WorkerState _curState;

    public void SetWispState(WorkerState wispState)
    {
        gameObject.SetActive(true);

        _wispSelected.gameObject.SetActive(false);
        _wispActiveFx.gameObject.SetActive(false);
        _wispReserved.gameObject.SetActive(false);

        switch (wispState)
        {
            case WorkerState.NORMAL:
                if (_curState == WorkerState.USING)
                {
                    ShowEmphasizeEffect();
                }

                _wispImg.spriteName = _namePrefix + "_normal";
                break;
            case WorkerState.SELECTED:
                _wispSelected.gameObject.SetActive(true);
                _wispImg.spriteName = _namePrefix + "_normal";
                break;
            case WorkerState.RESERVED:
                _wispReserved.gameObject.SetActive(true);
                _wispImg.spriteName = _namePrefix + "_normal";
                break;
            case WorkerState.USING:
                if (_curState == WorkerState.RESERVED)
                {
                    ShowEmphasizeEffect();
                }

                _wispImg.spriteName = _namePrefix + "_disabled";
                break;
        }

        _curState = wispState;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ShowEmphasizeEffect()
    {
        _wispActiveFx.gameObject.SetActive(true);

        // Needs a TweenScale on the same GameObject; resetting first makes every emphasis replay
        // from the start.
        TweenScale tween = GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public void DisableActiveFx()
    {
        _wispActiveFx.gameObject.SetActive(false);
    }
}
