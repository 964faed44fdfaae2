/*
 * One character thumbnail slot in a list. SetThumbItem binds it to a list index and a character
 * uName and shows it, a press reports that index back through the stored callback, and Clear or
 * Hide unbind it. SetFocused marks the chosen slot by showing the focus image, disabling its
 * button and running a scale tween.
 */
using System;
using UnityEngine;

public class UICollectionAdvThumbItem : MonoBehaviour
{
    [SerializeField] private UICharacterThumb _charThumb;
    [SerializeField] private UIButton _btnCharThumb;
    [SerializeField] private GameObject _imgFocus;
    [SerializeField] private GameObject _thumbRoot;

    private int _refIndex = -1;     // 매핑하려는 캐릭터 목록의 인덱스
    private string _refUName = "";

    private Action<int> _actionClick;
    public string RefUName { get => _refUName; }

    public void SetThumbItem(int nIndex, string charUName, Action<int> actionClick)
    {
        _refIndex = nIndex;
        _refUName = charUName;
        _charThumb.SetCharacterThumbnailByUName(charUName);
        _actionClick = actionClick;
        gameObject.SetActive(true);
    }

    public void SetLocked()
    {
        _charThumb.SetLocked();
    }

    public void Clear()
    {
        // Clear resets the binding but leaves the object active; Hide also deactivates it.
        _refIndex = -1;
        _refUName = "";
        _actionClick = null;
    }

    private void OnPress(bool isPress)
    {
        // NGUI calls this on both press and release, and only the press fires; after Clear the
        // null callback makes a press do nothing.
        if (isPress)
        {
            _actionClick?.Invoke(_refIndex);
        }
    }

    public void SetFocused(bool isFocused)
    {
        _imgFocus.SetActive(isFocused);
        // A focused slot cannot be pressed again until it loses focus.
        _btnCharThumb.isEnabled = !isFocused;
        if (isFocused)
        {
            TweenScale tweenScale = _thumbRoot.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.enabled = true;
            }
        }
        else
        {
            TweenScale tweenScale = _thumbRoot.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.enabled = false;
            }
            // Stopping the tween can leave the root at a mid-animation scale, so the scale is set
            // back to one.
            _thumbRoot.transform.localScale = Vector3.one;
        }
    }

    public void Hide()
    {
        Clear();
        gameObject.SetActive(false);
    }
}
