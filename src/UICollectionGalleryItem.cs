/*
 * A gallery or memento slot: SetItem shows a thumbnail and stores a uid and a click callback,
 * SetDisabled turns it into a visible locked slot with uid 0, and a press passes the uid to the
 * callback.
 */
using System;
using UnityEngine;

public class UICollectionGalleryItem : MonoBehaviour
{
    [SerializeField] private UIButton _buttonItem;
    [SerializeField] private GameObject _imgFocus;
    [SerializeField] private UISprite _imgThumb;

    private int _refItemUID;

    private Action<int> _actionClick;

    public int RefItemUID { get => _refItemUID; }

    public void SetItem(int refUID, string spriteName, Action<int> actionClick)
    {
        _refItemUID = refUID;
        _imgThumb.spriteName = spriteName;
        // The thumbnail and button are turned back on because SetDisabled may have hidden or
        // disabled them on an earlier page.
        _imgThumb.gameObject.SetActive(true);
        _buttonItem.isEnabled = true;
        _actionClick = actionClick;
        gameObject.SetActive(true);
    }

    public void SetDisabled()
    {
        _buttonItem.isEnabled = false;
        _refItemUID = 0;
        _imgThumb.gameObject.SetActive(false);
        gameObject.SetActive(true);
        _actionClick = null;
    }

    private void OnPress(bool isPress)
    {
        if (isPress)
        {
            // NGUI calls OnPress on both press and release; only the press fires, and locked slots
            // have no callback.
            _actionClick?.Invoke(_refItemUID);
        }
    }

    public void SetFocused(bool isFocused)
    {
        _imgFocus.SetActive(isFocused);
    }
}
