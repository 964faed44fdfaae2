/*
 * Drives one theme button: SetThemeItem labels it with the theme number, enables it and stores the
 * click action, while SetDisabled blanks and disables it. ClickThemeItem passes the stored number
 * to the action, so for theme 3 the label reads #3 and the action receives 3; after SetDisabled,
 * nothing is invoked.
 */
using UnityEngine;

public class UICollectionThemeItem : MonoBehaviour
{
    #region Inspector Properties

    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UIButton _btnTheme;
    [SerializeField] private GameObject _imgFocus;

    #endregion Inspector Properties

    private int _refThemeNo = -1;
    private System.Action<int> _actionClick;

    public void SetThemeItem(int themeNo, System.Action<int> actionClick)
    {
        _labelTitle.text = $"#{themeNo}";
        _refThemeNo = themeNo;
        _btnTheme.isEnabled = true;
        _actionClick = actionClick;
    }

    public void SetDisabled()
    {
        _btnTheme.isEnabled = false;
        _refThemeNo = -1;
        _labelTitle.text = "";
        _actionClick = null;
    }

    public void ClickThemeItem()
    {
        _actionClick?.Invoke(_refThemeNo);
    }

    public void SetFocused(bool isFocused)
    {
        _imgFocus.SetActive(isFocused);
    }
}
