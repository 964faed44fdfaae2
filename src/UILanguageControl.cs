/*
 * Language selector with left and right arrows. The language list is rebuilt from
 * Localization.knownLanguages on Awake and whenever localization changes. Each arrow moves the
 * index, sets Localization.language, updates the label and runs onChange. The hover look is driven
 * by the hover callbacks and, under the mouse scheme, by a raycast in every FixedUpdate. Keyboard
 * navigation goes through OnNavigate, which acts at most once per frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// 言語の設定を行うボタン
/// </summary>
public class UILanguageControl : UIButtonCallbackController
{
    [SerializeField]
    UILabel _labelCurrentValue;

    [SerializeField]
    UIButton _buttonLeft;

    [SerializeField]
    UIButton _buttonRight;

    [SerializeField] private GameObject _btnHover;

    int _currentLangIndex;
    List<string> _strLangList = new List<string>();
    Collider _collider;

    /// <summary>
    /// Notification triggered when the language changes.
    /// </summary>

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private void Awake()
    {
        // Can stay null if there is no BoxCollider. FixedUpdate then never matches a hit, and the
        // hover state stays off.
        _collider = GetComponent<BoxCollider>();
        RefreshLanguage();
        SetCallbackHover( () => {     SetState( true );      } );
        SetCallbackMouseOut( () => {  SetState( false );     } );
        // Unsubscribed in OnDestroy, so a destroyed control is not called back.
        Localization.onLocalize += RefreshLanguage;
    }

    void OnDestroy() { Localization.onLocalize -= RefreshLanguage; }

    void OnClick()
    {
    }

    void SetValue(string langName)
    {
        _labelCurrentValue.text = langName;
    }

    void SetState(bool isMouseOver)
    {
        _btnHover.SetActive( isMouseOver );

        // Hover centres the label and turns it white. Otherwise it is left-aligned and brown.
        if (isMouseOver)
        {
            _labelCurrentValue.alignment = NGUIText.Alignment.Center;
            _labelCurrentValue.color = UIColor.White;
            return;
        }

        _labelCurrentValue.alignment = NGUIText.Alignment.Left;
        _labelCurrentValue.color = UIColor.Brown600;
    }

    /// <summary>
    /// Refresh the language button after it has been externally set (for example when changing or loading SO state).
    /// </summary>

    public void RefreshLanguage()
    {
        if (_strLangList != null && Localization.knownLanguages != null)
        {
            _strLangList.Clear();

            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
            {
                _strLangList.Add( Localization.knownLanguages[i] );
            }

            string curLanguage = Localization.language;
            SetValue( curLanguage );
            // If the current language is not in the list, IndexOf gives -1. A right arrow then
            // moves to index 0, and a left arrow gives a negative remainder that wraps to the last
            // entry.
            _currentLangIndex = _strLangList.IndexOf( curLanguage );
        }
    }

	public void ClickBtnLeft()
	{
        ChangeLanguage( -1 );
	}

    public void ClickBtnRight()
    {
        ChangeLanguage( 1 );
    }

    /// <summary>
    /// Switches the language and returns this object, so OnNavigate can mark it as hovered.
    /// </summary>
    public GameObject GetLeft()
    {
        ClickBtnLeft();
        return gameObject;
    }

    public GameObject GetRight()
    {
        ClickBtnRight();
        return gameObject;
    }

    void ChangeLanguage(int diff)
    {
        // C# % keeps the sign, so negative results need wrapping, and diff must be 1 or -1. The list must
        // not be empty, since int % 0 throws. With 3 languages, index 0 going left gives -1, which
        // becomes 2. Index 2 going right gives 3 % 3 = 0.
        _currentLangIndex = (_currentLangIndex + diff) % _strLangList.Count;
        if (_currentLangIndex < 0)
        {
            _currentLangIndex = _strLangList.Count - 1;
        }
        Localization.language = _strLangList[_currentLangIndex];
        SetValue(_strLangList[_currentLangIndex]);
        EventDelegate.Execute( onChange );
    }

    void FixedUpdate()
    {
        // Only under mouse control; this check runs every physics step. Only the first collider on
        // the ray counts, so anything in front of this control turns the highlight off.
        if (UICamera.currentScheme == UICamera.ControlScheme.Mouse)
        {
            RaycastHit hit;
            var ray = UICamera.mainCamera.ScreenPointToRay(Mouse.current.position.ReadValue());
            Physics.Raycast(ray, out hit);
            if (hit.collider != null)
            {
                if (hit.collider == _collider)
                {
                    SetState(true);
                    return;
                }
            }
            SetState(false);
        }
    }

    /// <summary>
    /// Static, so the once-per-frame guard is shared by every instance. If two controls receive a
    /// key in the same frame, only the first one acts.
    /// </summary>
    static public int mLastFrame = 0;
    public virtual void OnNavigate(KeyCode key)
    {
        if (mLastFrame == Time.frameCount) return;
        mLastFrame = Time.frameCount;

        GameObject pressObject = null;

        switch (key)
        {
            case KeyCode.RightArrow:
                pressObject = GetRight();
                break;
            case KeyCode.LeftArrow:
                pressObject = GetLeft();
                break;
            default:
                break;
        }
        if (pressObject != null)
        {
            UICamera.hoveredObject = pressObject;
        }
    }
}
