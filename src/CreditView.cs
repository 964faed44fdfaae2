using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Credits view, opened from the title, the extras menu and the system menu. Back or Cancel
/// returns to the view it was opened from.
/// </summary>
public class CreditView : ViewBase
{
    public override ViewType ViewType => ViewType.CreditView;

    private bool _isLoading;

    public override void OnLoad(int paramKeyInt = -1)
    {
        // Input is blocked from load until OnEnter.
        _isLoading = true;
    }

    public override void OnEnter()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;

        _isLoading = false;
    }

    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
    }

    // 버튼 이벤트
    public void GoBack()
    {
        if (_isLoading)
            return;
        _isLoading = true;

        ViewLoader.Instance.LoadPrevView();
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        // Cancel is ignored while any popup is open, so the popup handles it instead.
        if (PopupBase.Popups.Count > 0)
            return;

        GoBack();
    }
}
