/*
 * A left-side menu tab. Init gives it an index and a click callback, which NGUI's OnClick invokes.
 * Set switches between the selected and unselected look.
 */
using System;
using UnityEngine;

/// <summary>
/// 메뉴 UI 에서 좌측의 탭을 누르면 나오는 버튼
/// </summary>
public class UITabButtonOnMenu : MonoBehaviour
{
    [SerializeField] private GameObject _Selected;
    [SerializeField] private UISprite _imgIcon;
    [SerializeField] private UILabel _labelTabName;

    [SerializeField] private TabMenuBase _tabMenuObj;

    public int TabIndex;

    private Action _click;

    public void Init(int nIndex, Action clickAction)
    {
        TabIndex = nIndex;
        _click = clickAction;
    }

    public void Set(bool _active)
    {
        if (_active)
        {
            _Selected.SetActive(true);
            _labelTabName.color = UIColor.White;
            _imgIcon.color = UIColor.Brown600;
        }
        else
        {
            _Selected.SetActive(false);
            // Deselecting also hides the linked tab menu.
            _tabMenuObj.HideTab();
            // The inactive label colour is given as RGB fractions, and the icon alpha drops to
            // half.
            _labelTabName.color = new Color(0.78039217f, 0.6862745f, 0.49803922f, 1f);
            _imgIcon.alpha = 0.5f;
        }
    }

    private void OnClick()
    {
        _click?.Invoke();
    }
}
