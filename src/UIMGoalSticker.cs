/*
 * One reward sticker whose sprite reflects a goal's UI state. InitSticker chooses the sprite,
 * stores the state and shows the sticker. A state with no case, such as HIDE, hides the sticker
 * and stores HIDE instead. Set later toggles visibility for reveal sequences and returns the
 * stored state. It never shows a HIDE sticker, and it can pop the sticker from 1.5x down to normal
 * size over 0.15 seconds.
 */
using UnityEngine;

public class UIMGoalSticker : MonoBehaviour
{
    [SerializeField] UISprite _imgSticker;

    /// <summary>
    /// Before any InitSticker call, the stored state is SUCCESSED, so Set(true) would show the
    /// sticker.
    /// </summary>
    UIMgState _refMgState = UIMgState.SUCCESSED;

    // 명확하게 판별된 UIMgState를 인자로 받는다.
    public void InitSticker(UIMgState refUIMgState)
    {
        switch (refUIMgState)
        {
            case UIMgState.ALWAYS:
                _imgSticker.spriteName = "mgoal_sticker_always";
                break;

            case UIMgState.SUCCESSED:
                _imgSticker.spriteName = "mgoal_sticker_successed";
                break;

            case UIMgState.SUCCESS_SOON:
                _imgSticker.spriteName = "mgoal_sticker_success_soon";
                break;

            case UIMgState.SUCCESS_ING:
                _imgSticker.spriteName = "mgoal_sticker_success_ing";
                break;

            case UIMgState.SECRET:
                // SECRET and FAIL_ING both use the empty sticker.
                _imgSticker.spriteName = "mgoal_sticker_empty";
                break;

            case UIMgState.FAIL_ING:
                _imgSticker.spriteName = "mgoal_sticker_empty";
                break;

            case UIMgState.FAIL_SOON:
                _imgSticker.spriteName = "mgoal_sticker_fail_soon";
                break;

            case UIMgState.FAILED:
                _imgSticker.spriteName = "mgoal_sticker_failed";
                break;

            default:
                // The stored state becomes HIDE here, so a later Set does not show it.
                _refMgState = UIMgState.HIDE;
                this.gameObject.SetActive(false);
                return;
        }

        _refMgState = refUIMgState;
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// The stored state is returned so the caller knows which kind of sticker it revealed.
    /// Set(false) hides the sticker whatever its state.
    /// </summary>
    public UIMgState Set(bool isActive, bool mTween = false)
    {
        if (isActive)
        {
            // hide는 스티커를 붙이지 않음.
            if (_refMgState == UIMgState.HIDE)
                return _refMgState;

            this.gameObject.SetActive(true);
            
            if (mTween)
            {
                this.transform.localScale = Vector3.one * 1.5f;
                TweenScale.Begin(this.gameObject, 0.15f, Vector3.one);
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }

        return _refMgState;
    }
}
