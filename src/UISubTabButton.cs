/*
 * One tutorial list entry. SetListItem stores the tutorial's uName, its localized title and a
 * click callback. A press passes the stored uName to that callback. SetDisabled clears the uName,
 * index and callback and disables the button, so a hidden pooled item does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// 튜토리얼 탭 리스트 버튼
/// </summary>
public class UISubTabButton : MonoBehaviour
{
    private string _refUName = "";

    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UIButton _btnTheme;
    [SerializeField] private GameObject _imgFocus;

    public int nIndex = -1;

    private Action<string> _actionClick;

    public void SetListItem(string uName, string strText, Action<string> actionClick)
    {
        _labelTitle.text = Localization.Get(strText);

        // The label gets a UILocalize carrying the title key, added on first use, so NGUI can
        // re-localize the text later.
        UILocalize localizer = _labelTitle.GetComponent<UILocalize>();

        if (localizer == null)
        {
            localizer = _labelTitle.gameObject.AddComponent<UILocalize>();
        }

        localizer.key = strText;
        _refUName = uName;

        _btnTheme.isEnabled = true;

        _actionClick = actionClick;
    }

    public void SetDisabled()
    {
        _btnTheme.isEnabled = false;
        _refUName = "";
        nIndex = -1;

        _actionClick = null;
    }

    public void SetFocused(bool isFocused)
    {
        _imgFocus.SetActive(isFocused);
    }

    /// <summary>
    /// NGUI calls OnPress. The click fires on press down, not on release.
    /// </summary>
    private void OnPress(bool isPress)
    {
        if (isPress)
        {
            OnClickItem();
        }
    }

    public void OnClickItem()
    {
        _actionClick?.Invoke(_refUName);
    }
}
