/*
 * Short-lived notice listing who enters or stays at the inn, with one tile list for the mountain
 * camp and one for the seaside camp. Instance builds the popup from its prefab on first access,
 * and InstantiateTileList hides it and initializes both lists when a view loads. Showing it or
 * adding an entering visitor restarts a 1.5 second timer that closes the popup, so it stays up
 * while events keep arriving. Close fades the panel out over 0.1 seconds, then hides both lists
 * and runs the stored callback once.
 */
using System.Collections;
using UnityEngine;

public class EnterInnInfoPopup : FunctionPopupBase
{
    private static EnterInnInfoPopup _instance = null;
    [SerializeField] private UIEnterInnInfoByCamp _tileListInMou;
    [SerializeField] private UIEnterInnInfoByCamp _tileListInSea;
    [SerializeField] private UIPanel _popupPanel;
    private System.Action _callbackClose;
    private Coroutine _coroutineTimer;

    public static EnterInnInfoPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<EnterInnInfoPopup>("Prefabs/UI/Popups/EnterInnInfoPopup", null);
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _tileListInMou.Hide();
        _tileListInSea.Hide();
    }

    /// <summary>
    /// 뷰 로드 시, 팝업 내 요소들 초기화.
    /// </summary>
    public void InstantiateTileList()
    {
        gameObject.SetActive(false);
        _tileListInMou.Init(CampType.MOUNTAIN);
        _tileListInSea.Init(CampType.SEASIDE);
    }

    /// <summary>
    /// Shows only the list for the given camp and replaces any earlier close callback with this
    /// one.
    /// </summary>
    public void ShowEnterInnPopup(CampType campType, bool isEnterInn = true, System.Action callback = null)
    {
        _callbackClose = callback;

        switch (campType)
        {
            case CampType.MOUNTAIN:
                _tileListInMou.Show(isEnterInn);
                break;

            case CampType.SEASIDE:
                _tileListInSea.Show(isEnterInn);
                break;
        }

        // The opening sounds and alpha reset run only when it is hidden or fading out. Later calls while it is
        // open only refresh the list and the timer.
        if (!gameObject.activeSelf || _isClosing)
        {
            gameObject.SetActive(true);
            // Disabling the panel's alpha tween and forcing alpha to 1 undoes a fade Close may
            // have started, and clearing the closing flag lets a later Close run again.
            TweenAlpha fadeTween = _popupPanel.GetComponent<TweenAlpha>();
            if (fadeTween != null)
                fadeTween.enabled = false;
            _popupPanel.alpha = 1f;
            _isClosing = false;

            SoundManager.Instance.PlaySoundByName("sfx_window_enterInnInfo");

            if (!isEnterInn)
                SoundManager.Instance.PlaySoundByName("sfx_window_enterInnInfo_snoring");
        }

        SetCloingTimer();
    }

    /// <summary>
    /// Any camp other than MOUNTAIN goes to the seaside list. Each new visitor pushes the
    /// auto-close back by restarting the timer.
    /// </summary>
    public void AddEnterInnVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
    {
        if (character.Camp == CampType.MOUNTAIN)
            _tileListInMou.AddEnterInnVisitor(character, roomInfo);
        else
            _tileListInSea.AddEnterInnVisitor(character, roomInfo);

        SetCloingTimer();
    }

    /// <summary>
    /// Updates the camp's list with a staying visitor but, unlike AddEnterInnVisitor, leaves the
    /// close timer running as it is.
    /// </summary>
    public void ReflectVisitorStaying(CharacterInStage character, UsingInfoAtRoom roomInfo)
    {
        if (character.Camp == CampType.MOUNTAIN)
            _tileListInMou.AddStayingVisitor(character, roomInfo);
        else
            _tileListInSea.AddStayingVisitor(character, roomInfo);
    }


    /// <summary>
    /// Raised when Close begins and cleared only when ShowEnterInnPopup reopens the popup; in
    /// between, further Close calls do nothing.
    /// </summary>
    private bool _isClosing = false;
    public override void Close(System.Action callback = null)
    {
        if (_isClosing)
            return;

        // The pending timer is stopped so it cannot call Close again during the fade.
        if (_coroutineTimer != null)
        {
            StopCoroutine(_coroutineTimer);
            _coroutineTimer = null;
        }

        _isClosing = true;

        TweenAlpha.Begin(_popupPanel.gameObject, 0.1f, 0f).SetOnFinished(() =>
        {
            gameObject.SetActive(false);
            _tileListInMou.Hide();
            _tileListInSea.Hide();

            _callbackClose?.Invoke();
            _callbackClose = null;
        });
    }

    /// <summary>
    /// Stops any running timer before starting a new one, so only one countdown is ever pending.
    /// </summary>
    private void SetCloingTimer()
    {
        if (_coroutineTimer != null)
        {
            StopCoroutine(_coroutineTimer);
            _coroutineTimer = null;
        }
        _coroutineTimer = StartCoroutine(StartClosingTimer());
    }

    private IEnumerator StartClosingTimer()
    {
        yield return new WaitForSeconds(1.5f);

        Close();
    }
}
