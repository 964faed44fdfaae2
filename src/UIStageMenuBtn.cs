/*
 * A menu button that reports its serialized tab to the callback given in InitBtn. EnableButton
 * keeps the UIButton's state and IsEnabled in step.
 */
using System;
using UnityEngine;

public class UIStageMenuBtn : MonoBehaviour
{
    [SerializeField]
    private UIButton _button;

    [SerializeField]
    private StageMenuTab _tab;

    private bool _isEnabled = true;

    public bool IsEnabled { get { return _isEnabled; } }

    private Action<StageMenuTab> _actionClick;

    public void InitBtn(Action<StageMenuTab> click)
    {
        _actionClick = click;
    }

    public void EnableButton(bool beEnabled)
    {
        _button.isEnabled = beEnabled;
        _isEnabled = beEnabled;
    }

    private void OnClick()
    {
        // A button left at NONE only logs and never calls the callback.
        if (_tab == StageMenuTab.NONE)
        {
            Debug.Log("버튼에 타입이 지정되지 않았습니다.");
            return;
        }

        _actionClick?.Invoke(_tab);
    }
}
