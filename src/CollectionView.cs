using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Collection view of the extras menu. It holds the collection popup's tabs, which read the total
/// collection of every play while this view is current (CommonMethods.IsCollectionView); the popup
/// binds no Cancel then, so Cancel here goes back to the extras menu.
/// </summary>
public class CollectionView : ViewBase
{
    public override ViewType ViewType => ViewType.CollectionView;

    [SerializeField] private UICollectionPopup _collection;

    private bool _isLoading;

    public override void OnLoad(int paramKeyInt = -1)
    {
        // Input is blocked from load until OnEnter. Init runs once; the mementos are read again on
        // every load.
        _isLoading = true;
        _collection.Init();
        _collection.InitCollectionData();
    }

    public override void OnEnter()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        // Show reopens the tab last shown.
        _collection.Show();

        _isLoading = false;
    }

    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
        _collection.Close();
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
        if (PopupBase.Popups.Count > 0)
            return;

        // An open gallery image is closed by the gallery's own Cancel first.
        if (_collection.tabGallery.IsImageViewing)
            return;

        GoBack();
    }
}
