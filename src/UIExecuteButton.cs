/*
 * Sets the look and enabled state of the stage's execute button from a UIExecuteBtnState. SetState
 * first resets the shared pieces: active highlight off, loader off and key hint on. Each state
 * then turns on its own parts. The move and battle states swap the label text, localization key
 * and icon. ACTIVE adds the highlight and a tutorial pointer, and OTHERS hides the label and icon,
 * disables the button and shows the loader. InitBtnAction stores the click action and starts in
 * OTHERS.
 */
using System;
using UnityEngine;

/// <summary>
/// 스테이지에서 왼쪽 상단에 있는 실행 버튼의 UI Control이다. 상태 값에 따라 UI를 변경해준다.
/// </summary>
public class UIExecuteButton : MonoBehaviour
{
    private static readonly string STR_EXECUTE_MOVE = "STRSYS_UI_STAGE_BTN_EXECUTE_MOVE";
    private static readonly string STR_EXECUTE_BATTLE = "STRSYS_UI_STAGE_BTN_EXECUTE_BATTLE";

    [SerializeField]
    private UISprite _activeImg;
    [SerializeField]
    private UILabel _btnLabel;
    [SerializeField]
    private UISprite _btnImg;
    [SerializeField]
    private GameObject _loaderAnim;
    [SerializeField]
    private UIButton _exeBtn;
    [SerializeField]
    private UIKeyInfo _keyBindingInfo;

    private bool _isEnabled = true;
    public bool IsEnabled { get { return _isEnabled; } }

    private Action _actionClick = null;

    public void InitBtnAction(Action click)
    {
        this._actionClick = click;
        SetState(UIExecuteBtnState.OTHERS);
    }

    /// <summary>
    /// 상태 값에 따라 버튼 UI를 바꿔준다.
    /// </summary>
    /// <param name="btnState"></param>
    public void SetState(UIExecuteBtnState btnState)
    {
        _activeImg.gameObject.SetActive(false);
        this._loaderAnim.SetActive(false);
        _keyBindingInfo.gameObject.SetActive(true);

        var localize = _btnLabel.GetComponent<UILocalize>();

        switch (btnState)
        {
            case UIExecuteBtnState.MOVE_NORMAL:
                _btnLabel.text = Localization.Get(STR_EXECUTE_MOVE);
                // Keeps the label's UILocalize key in step with the text just set.
                localize.key = STR_EXECUTE_MOVE;

                _btnLabel.gameObject.SetActive(true);
                _btnImg.gameObject.SetActive(true);

                EnableButton(true);
                _btnImg.spriteName = "stage_btn_actionicon_play";
                break;

            case UIExecuteBtnState.BATTLE_NORMAL:

                _btnLabel.text = Localization.Get(STR_EXECUTE_BATTLE);
                localize.key = STR_EXECUTE_BATTLE;

                _btnLabel.gameObject.SetActive(true);
                _btnImg.gameObject.SetActive(true);

                EnableButton(true);
                _btnImg.spriteName = "stage_btn_actionicon_battle";
                break;

            // ACTIVE keeps whatever label text and icon the previous state set.
            case UIExecuteBtnState.ACTIVE:
                _btnLabel.gameObject.SetActive(true);
                _btnImg.gameObject.SetActive(true);
                _activeImg.gameObject.SetActive(true);

                EnableButton(true);

                CommonTutorialEffect.Show(this.transform.position, TutorialPointerType.TOP, 1.2f);
                break;

            case UIExecuteBtnState.OTHERS:
                _btnLabel.gameObject.SetActive(false);
                _btnImg.gameObject.SetActive(false);

                EnableButton(false);
                _loaderAnim.SetActive(true);
                _keyBindingInfo.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Keeps the NGUI button and IsEnabled in step.
    /// </summary>
    public void EnableButton(bool beEnabled)
    {
        _exeBtn.isEnabled = beEnabled;
        this._isEnabled = beEnabled;
    }

    /// <summary>
    /// Does nothing until InitBtnAction has stored an action.
    /// </summary>
    private void OnClick()
    {
        _actionClick?.Invoke();
    }
}
