using UnityEngine;

/// <summary>
/// Base turn phase. Enter plays the start effect and then calls OnEnter; OnExecute runs at once, or
/// later through ExecuteAction when the phase needs the user to be ready.
/// </summary>
public abstract class Phase
{
    /// <summary>
    /// True only between ExecuteAction and the next Enter or Quit.
    /// </summary>
    public bool HasExecuted;

    #region Interface
    /// <summary>
    /// Phase에 진입할 때 호출하는 함수이다.
    /// </summary>
    protected abstract void OnEnter();

    /// <summary>
    /// Phase가 수행되는 동작들을 구현하는 함수이다.
    /// Enum형태로 상태전이가 유지되는 것과 다르게, 
    /// Phase는 OnEnter -> Callback -> exec 순서로 진행된다.
    /// </summary>
    protected abstract void OnExecute();

    /// <summary>
    /// Phase를 빠져나올 때 호출되는 함수이다.
    /// </summary>
    protected abstract void OnQuit();

    #endregion

    #region Property

    public virtual PhaseType Type { get; }

    public virtual bool IsRequireUserReady => false;
    #endregion

    /// <summary>
    /// These getters read from FM_StageManager in free mode and from StageManager otherwise.
    /// </summary>
    protected PeriodOfDay CurPeriod
    {
        get
        {
            if (!StageView.Instance.IsFreeMode) return StageManager.Instance.CurPeriodOfDay;
            return FM_StageManager.Instance.CurPeriod;
        }
    }

    protected int CurTurnCount
    {
        get
        {
            if (!StageView.Instance.IsFreeMode) return StageManager.Instance.TurnCount;
            return FM_StageManager.Instance.TurnCountOnWeek;
        }
    }

    protected int CurDayCount
    {
        get
        {
            if (!StageView.Instance.IsFreeMode) return StageManager.Instance.DayCount;
            return FM_StageManager.Instance.DayCountOnWeek;
        }
    }

    protected SkillTileMap RefSkillTileMap
    {
        get
        {
            if (!StageView.Instance.IsFreeMode) return StageManager.Instance.skillTileMap;
            return FM_StageManager.Instance.fmSkillTileMap;
        }
    }

    protected TileMap RefTileMap
    {
        get
        {
            if (!StageView.Instance.IsFreeMode) return StageManager.Instance.tileMap;
            return FM_StageManager.Instance.fmTileMap;
        }
    }

    #region Methods
    /// <summary>
    /// Phase에 진입할 때 호출하는 함수이다.
    /// OnEnter와 OnExecute를 한번에 실행하게 된다.
    /// Callback이 필요한 경우 PlayStartPhaseEffect에서 재정의 해서 사용해야 한다.
    /// </summary>
    public void Enter()
    {
        HasExecuted = false;
        PlayStartPhaseEffect(() =>
        {
            OnEnter();

            if (!IsRequireUserReady)
            {
                ExecuteAction();
            }
        });
    }

    /// <summary>
    /// Phase가 수행되는 동작들을 실행하는 함수이다.
    /// Enum형태로 상태전이가 유지되는 것과 다르게, 
    /// Phase는 OnEnter -> OnExecute -> OnQuit 순서로 진행된다.
    /// </summary>
    public void ExecuteAction()
    {
        HasExecuted = true;
        OnExecute();
        // Listeners are told after OnExecute has run, so they see the state the phase left.
        PhaseManager.Instance.OnExecuteAction?.Invoke(Type);
    }

    /// <summary>
    /// Phase를 빠져나올 때 호출되는 함수이다.
    /// </summary>
    public void Quit()
    {
        HasExecuted = false;
        OnQuit();
    }

    public virtual bool CheckEndPhase() { return true; }

    /// <summary>
    /// Phase가 시작할 때 이벤트 체크하는 함수
    /// </summary>
    /// <returns>HasInnEvent</returns>
    public virtual bool CheckEventOnEnter() { return true; }

    /// <summary>
    /// Phase가 시작할 때, 이펙트를 실행시키는 함수
    /// </summary>
    /// <param name="callback">Phase를 Execute시키는 콜백</param>
    public virtual void PlayStartPhaseEffect(System.Action callback)
    {
        // The default effect has no delay and runs the callback right away.
        if (callback != null) callback();
    }

    /// <summary>
    /// Phase에 진입할 때 호출하는 함수이다.
    /// <para>반환되는 이벤트 유무에 따라 연출 시점을 조정할 수 있다.</para>
    /// </summary>
    /// <returns>이벤트의 유무</returns>
    protected virtual bool PlayInnEventsOnEnter() { return false; }
    #endregion
}
