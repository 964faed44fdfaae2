/*
 * A sub-menu button that shows its hover highlight when the pointer is over it and hides it when
 * the pointer leaves, but only while unselected; Select drives the toggle image and clears the
 * highlight.
 */
using UnityEngine;

public class UIButtonStageSubMenu : UIButtonCallbackController
{
    [SerializeField]
    private GameObject _btnHover;

    [SerializeField]
    private GameObject _imgToggle;

    public bool IsSelected;

    private void Awake()
    {
        base.SetCallbackHover(delegate
        {
            if (_btnHover != null && !IsSelected)
            {
                _btnHover.SetActive(value: true);
            }
        });
        base.SetCallbackMouseOut(delegate
        {
            if (_btnHover != null && !IsSelected)
            {
                _btnHover.SetActive(value: false);
            }
        });
        // Applies a selection preset in the inspector once the hover callbacks are in place.
        if (IsSelected)
        {
            Select(isSelected: true);
        }
    }

    public void Select(bool isSelected)
    {
        _imgToggle.SetActive(isSelected);
        if (isSelected && _btnHover != null)
        {
            _btnHover.SetActive(value: false);
        }
        IsSelected = isSelected;
    }
}
