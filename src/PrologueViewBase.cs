/*
 * Base class for prologue views. OnLoad switches off every direct child carrying a PrologueList,
 * rewinds any MMF_Player on it, and caches the input action asset. OnEnter starts the configured
 * start point and hooks Submit and AnyKey to the long-press skip button. While _isPlaying is true,
 * key and mouse input press or release that button. EndPrologue clears the flag and leaves for the
 * previous view or the inn lobby.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;

/// <summary>
/// View base
/// </summary>
public abstract class PrologueViewBase : ViewBase
{

    [SerializeField] protected UILongPressButton _buttonSkip;
    [SerializeField] protected PrologueList _startPoint;
    protected bool _isPlaying;
    InputActionAsset actions;

    #region 오버라이드 메소드
    /// <summary>
    /// Read by OnLoad for the collection record and by EndPrologue for the scene lookup.
    /// </summary>
    public override ViewType ViewType { get; }

    /// <summary>
    /// 최초 로드
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        _buttonSkip.Reset();
        //안전의 이유로 시작시 모든 프롤로그 허브를 꺼둔다.
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            // Only direct children are checked. Their MMF_Player values are restored so that a
            // replayed prologue starts from its initial state.
            GameObject child = this.transform.GetChild(i).gameObject;
            if (child.GetComponent<PrologueList>() != null)
            {
                child.SetActive(false);
                if (child.GetComponent<MMF_Player>() != null)
                    child.GetComponent<MMF_Player>().RestoreInitialValues();
            }
        }

        // OnEnter, OnQuit and Update all use this cached asset, so OnLoad has to run first.
        actions = Managers.Instance.GetComponent<PlayerInput>().actions;


        // 수집 정보에 등록 등록
        Managers.Instance.CurTotalCollection.RecordTotalCollection_Video(ViewType);
    }

    /// <summary>
    /// 새로진입했을때
    /// </summary>
    public override void OnEnter()
    {
        InitPrologue();

        // started presses the skip button and canceled releases it, so holding a key keeps the
        // long press going. AnyKey presses with false passed to StartPress.
        actions.FindActionMap("UI").FindAction("Submit").started += OnSkip; // 프롤로그 스킵
        actions.FindActionMap("UI").FindAction("Submit").canceled += OnSkipCancel; // 프롤로그 스킵 취소
        actions.FindActionMap("UI").FindAction("AnyKey").started += OnAnyKey;  // 프롤로그 스킵
        actions.FindActionMap("UI").FindAction("AnyKey").canceled += OnSkipCancel; // 프롤로그 스킵 취소
    }

    public override void OnQuit()
    {
        _isPlaying = false;
        _buttonSkip.StopPress();

        actions.FindActionMap("UI").FindAction("Submit").started -= OnSkip;
        actions.FindActionMap("UI").FindAction("Submit").canceled -= OnSkipCancel;
        actions.FindActionMap("UI").FindAction("AnyKey").started -= OnAnyKey;
        actions.FindActionMap("UI").FindAction("AnyKey").canceled -= OnSkipCancel;
    }

    private void Update()
    {
        if (!_isPlaying)
        {
            return;
        }

        // Mouse clicks are polled every frame rather than subscribed to. StartPress is called on
        // every frame the button is held, and StopPress on the frame it is released.
        if (actions.FindActionMap("UI").FindAction("Click").IsPressed())
        {
            _buttonSkip.StartPress();
        }
        else if (actions.FindActionMap("UI").FindAction("Click").WasReleasedThisFrame())
        {
            _buttonSkip.StopPress();
        }
    }

    /// <summary>
    /// 프롤러그 시작
    /// </summary>
    protected virtual void InitPrologue()
    {
        _startPoint.SetActiveTrue();
        _isPlaying = true;
    }

    #endregion
    #region 게임 종료
    public virtual void EndPrologue()
    {
        _isPlaying = false;
        
        // If the active scene is not the one mapped to this view type, the prologue was opened
        // from another scene and returns there. Otherwise play continues in the inn lobby.
        string currentViewScene = ViewSceneTable.GetSceneName(ViewType);

        // 현재 씬이 프롤로그를 불러온 씬일경우
        if (SceneManager.GetActiveScene().name != currentViewScene)
        {
            // 원래 있던 씬으로 돌아감
            ViewLoader.Instance.LoadPrevView();
        }
        else
        {
            ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
        }
        _buttonSkip.gameObject.SetActive(false);

        //플레이어 음성 초기화
        SoundManager.Instance.StopBGM();
    }
    #endregion

    #region 버튼 액션 처리
    /// <summary>
    /// keyboard input - skip
    /// </summary>
    private void OnSkip(InputAction.CallbackContext context)
    {
        // Presses are ignored before InitPrologue runs and after EndPrologue or OnQuit clear the
        // flag.
        if (!_isPlaying)
        {
            return;
        }

        _buttonSkip.StartPress();
    }
    
    /// <summary>
    /// joystick / keyboard input - skip
    /// </summary>
    private void OnAnyKey(InputAction.CallbackContext context)
    {
        if (!_isPlaying)
        {
            return;
        }

        _buttonSkip.StartPress(false);
    }

    /// <summary>
    /// keyboard input - skip cancel
    /// </summary>
    private void OnSkipCancel(InputAction.CallbackContext obj)
    {
        if (!_isPlaying)
        { return; }

        _buttonSkip.StopPress();
    }
    #endregion
}
