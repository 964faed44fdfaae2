/*
 * Extras menu view whose buttons go back or load the free mode, credit or collection view. One
 * loading flag is set by OnLoad and cleared by OnEnter. It blocks every button until the view is
 * entered, and again once the first button starts a load, so only one view change is requested.
 * Between OnEnter and OnQuit the UI Cancel input acts as the back button, but it is ignored while
 * any PopupBase popup is open.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.InputSystem;

public class ExtrasView : ViewBase
{
    private static ExtrasView _instance = null;
    public static ExtrasView Instance => _instance;
    public override ViewType ViewType => ViewType.ExtrasView;

    [SerializeField] private UIButton _btnFreemode;

    private bool _isLoading;

    public override void OnLoad(int paramKeyInt = -1)
    {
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

    public void GoFreemode()
    {
        if (_isLoading)
            return;
        _isLoading = true;

        ViewLoader.Instance.LoadView(ViewType.FreeModeView);
    }

    public void GoCredit()
    {
        if (_isLoading)
            return;
        _isLoading = true;

        ViewLoader.Instance.LoadView(ViewType.CreditView);
    }


    public void GoCollection()
    {
        if (_isLoading)
            return;
        _isLoading = true;

        ViewLoader.Instance.LoadView(ViewType.CollectionView);
    }

    // 취소 처리
    private void OnCancel(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        GoBack();
    }

}
