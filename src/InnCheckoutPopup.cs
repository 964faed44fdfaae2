/*
 * Shows the end-of-day checkout popup: a title with the day number, the two camp visitor lists and
 * a five-slot weather strip marking today. The day comes from StageManager, or from
 * FM_StageManager in free mode. ShowCheckoutPopup subscribes OnSubmit to the UI Submit action, and
 * Close removes it. OK or Submit plays the visitors' exit on both lists, and each list's
 * completion calls Close. Close waits while either list is moving, runs its closing work only once
 * per show, and closes the base window after 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InnCheckoutPopup : FunctionPopupBase
{
    private static InnCheckoutPopup _instance;
    public static InnCheckoutPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<InnCheckoutPopup>("Prefabs/UI/Popups/InnCheckoutPopup");
            }
            return _instance;
        }
    }

    [SerializeField] private UILabel _title_textTitle;

    [SerializeField] private UICheckoutVisitorList _visitorListInForest;
    [SerializeField] private UICheckoutVisitorList _visitorListInSeaside;

    [SerializeField] UISprite[] weatherIcons;
    [SerializeField] UISprite todaySign;
    [SerializeField] UISprite dayGauge;

    [SerializeField] private UIButton _close_button;
    [SerializeField] private UILabel _close_Text;
    [SerializeField] private GameObject _dimmedBoxCollider;

    private System.Action _callbackClose;
    private bool _flagIsActionNext;

    public GameObject DimmedBox
    {
        get
        {
            return _dimmedBoxCollider;
        }
    }

    /// <summary>
    /// Outside free mode this and CurDayTotal both return DayCount.
    /// </summary>
    private int CurDayOnWeek
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
                return StageManager.Instance.DayCount;

            return FM_StageManager.Instance.DayCountOnWeek;
        }
    }

    private int CurDayTotal
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
                return StageManager.Instance.DayCount;

            return FM_StageManager.Instance.DayCountTotal;
        }
    }

    private void Awake()
    {
        gameObject.SetActive(false);
    }



    public void InitPopup()
    {
        gameObject.SetActive(false);

        for (int i=0;i<weatherIcons.Length;i++)
        {
            // Icon i takes the weather of day CurDayOnWeek + i, e.g. day 3 fills the icons with
            // days 3 to 7.
            weatherIcons[i].spriteName = WeatherManager.Instance.FindWeatherIconName(i + CurDayOnWeek);
        }
    }

    public void ShowCheckoutPopup(System.Action callback = null)
    {
        Show();
        // Apply Data
        InitData();
        // And Setting Infos
        InitInfos();
        
        // Add Events
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnSubmit;

        _callbackClose = callback;

        // Reset so that Close can run again after an earlier show already closed.
        _flagIsActionNext = false;
    }

    /// <summary> Setting Infos </summary>
    private void InitInfos()
    {
        int day = CurDayTotal;

        // Title
        _title_textTitle.text = string.Format(Localization.Get("STRSYS_UI_STAGE_CHECKOUT_TITLE"), day);

        // OK Button
        _close_button.gameObject.SetActive(true);
        _close_Text.text = Localization.Get("STRSYS_UI_COMMON_NEXT");

        // Weather Icons
        SetWeatherIcon(day);
    }

    /// <summary> Apply Visitors Data </summary>
    private void InitData()
    {
        _visitorListInForest.Init();
        _visitorListInSeaside.Init();
    }

    private void SetWeatherIcon(int day)
    {
        // Maps the day to a slot 0 to 4, e.g. day 7 gives 1 and the gauge 0.3; it needs day ≥ 1
        // and at least five icons for the index below to be valid.
        int daySubstitute = (day - 1) % 5;

        dayGauge.fillAmount = (daySubstitute / 5f) + 0.1f;
        for (int i = 0; i < weatherIcons.Length; i++)
        {
            Color color;

            // Past days are faded dark, today is solid dark and later days are half-transparent
            // white.
            if (i < daySubstitute)
            {
                color = UIColor.DarkBrown;
                color.a = 0.2f;
            }
            else if (i == daySubstitute)
            {
                color = UIColor.DarkBrown;
            }
            else
            {
                color = UIColor.White;
                color.a = 0.5f;
            }

            weatherIcons[i].color = color;
        }

        todaySign.transform.localPosition = weatherIcons[daySubstitute].transform.localPosition;
    }

    public void OK()
    {
        if (_visitorListInForest.IsCharactersMoving || _visitorListInSeaside.IsCharactersMoving)
            return;

        _close_button.gameObject.SetActive(false);

        // Both lists call Close on completion; the first call that finds neither list moving
        // closes the popup, and later calls return early.
        _visitorListInForest.PlayCheckoutCharactersOut(() => { Close(_callbackClose); });
        _visitorListInSeaside.PlayCheckoutCharactersOut(() => { Close(_callbackClose); });
    }

    public override void Close(System.Action callback = null)
    {
        // 예외처리
        if (_visitorListInForest.IsCharactersMoving || _visitorListInSeaside.IsCharactersMoving)
            return;

        // Blocks the second completion callback, and any Submit while the close delay runs, from
        // closing twice.
        if (_flagIsActionNext)
            return;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnSubmit;

        _visitorListInForest.ResetAllCheckoutCharacters();
        _visitorListInSeaside.ResetAllCheckoutCharacters();

        _flagIsActionNext = true;
        // The 0.2 s delay runs before base.Close receives the caller's callback.
        StartCoroutine(WaitAndClose(callback));
    }

    private IEnumerator WaitAndClose(System.Action callback)
    {
        yield return new WaitForSeconds(0.2f);
        base.Close(callback);
    }

    private void OnSubmit(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // 손님들이 이동하는 도중에만 클릭을 막는다
        if (_visitorListInForest.IsCharactersMoving || _visitorListInSeaside.IsCharactersMoving)
            return;

        // The confirm sound plays only when the input is accepted, after the movement check.
        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");
        OK();
    }
}
