/*
 * Runs the turn loop as a state machine over one instance of each registered Phase subclass.
 * Update advances when the current phase reports that its enter event, its execution and its end
 * check are all done. ChangeToNextPhase calls Quit on the old phase, picks the next PhaseType in
 * enum order and calls Enter on the new phase. Leaving the Result phase also checks whether the
 * stage or the week is won or lost, ends the turn, and auto-saves when the day's period becomes
 * MORNING. A flag selects between the free-mode managers and the story-stage managers.
 */
using System;
using System.Collections .Generic;
using UnityEngine;

public class PhaseManager : MonoBehaviour
{
    private List<Phase> _phases = new List<Phase>();

    private static PhaseManager _instance;

    public static PhaseManager Instance
    {
        get
        {
            // Creates a hidden GameObject with the component on first access; AddComponent runs
            // Awake at once, so the phases are registered before the getter returns.
            if (_instance == null)
            {
                var obj = new GameObject("~PhaseManager");
                _instance = obj.AddComponent<PhaseManager>();
            }
            return _instance;
        }
    }

    private Phase _currentPhase;
    public Phase CurrentPhase => _currentPhase;

    public PhaseType CurrentType => _currentPhase != null ? _currentPhase.Type : PhaseType.None;
    /// <summary>
    /// Reads _currentPhase without a null check, so use it only after a game has started.
    /// </summary>
    public bool IsRequireUserReady => _currentPhase.IsRequireUserReady;

    // 같은 날짜 전투 유무
    private bool _alreadyBattle = false;
    /// <summary>
    /// Set when GetNextPhaseType picks Battle; nothing in this class resets it.
    /// </summary>
    public bool AlreadyBattle { get { return _alreadyBattle; } }

    // 퀵로드 여부
    private bool _isQuickLoading = false;

    // BGM 변경용
    public System.Action<PhaseType> OnPhaseChanged;
    public System.Action<PhaseType> OnExecuteAction;

    /// <summary>
    /// Set by StartGame or QuickLoadGame; it selects which stage manager IsLastTurnOnWeek,
    /// ChangeToNextPhase and the auto-save call read from.
    /// </summary>
    private bool _isFreeMode;

    void Awake()
    {
        RegisterPhase<Phase_SetupTurn>();
        RegisterPhase<Phase_PreNotice>();
        RegisterPhase<Phase_Move>();
        RegisterPhase<Phase_Battle>();
        RegisterPhase<Phase_EnterInn>();
        RegisterPhase<Phase_StayingInn>();
        RegisterPhase<Phase_WrapupData>();
        RegisterPhase<Phase_Result>();
    }

    public void StartGame(bool isFreeMode)
    {
        _isFreeMode = isFreeMode;
        if (_isFreeMode)
        {
            // The start-of-game save uses the day within the week in free mode and the overall day
            // count in story mode.
            AutoSaveStage(FM_StageManager.Instance.DayCountOnWeek, isFreeMode);
        }
        else
        {
            AutoSaveStage(StageManager.Instance.DayCount, isFreeMode);
        }
        SetPhase(PhaseType.SetupTurn);
        _currentPhase.Enter();
    }

    public void QuickLoadGame(bool isFreeMode)
    {
        _isFreeMode = isFreeMode;
        SetPhase(PhaseType.SetupTurn);
        _currentPhase.Enter();

        // Set after Enter, so SetupTurn's Enter still sees the previous value; ChangeToNextPhase
        // clears it when the Move phase ends. A quick load skips the start-of-game auto-save.
        _isQuickLoading = true;
    }

    private T RegisterPhase<T>() where T : Phase, new()
    {
        // Returns the existing instance when this exact type is already registered, so calling it
        // twice adds nothing.
        var phase = Phase<T>();

        if (phase != null)
        {
            return phase;
        }

        phase = new T();
        _phases.Add(phase);
        return phase;
    }

    private T Phase<T>() where T : Phase
    {
        foreach (var phase in _phases)
        {
            // Matches the exact runtime type, so a subclass of T is not returned.
            if (typeof(T) == phase.GetType())
            {
                return (T)phase;
            }
        }

        return null;
    }

    private void Update()
    {
        if (_currentPhase == null)
            return;

        // All three conditions must hold on the same frame. CheckEndPhase is called only after the
        // first two pass.
        if(_currentPhase.CheckEventOnEnter() && _currentPhase.HasExecuted)
        {
            if (_currentPhase.CheckEndPhase())
            {
                ChangeToNextPhase();
            }
        }
    }

    private Phase FindPhase(PhaseType type)
    {
        foreach (var phase in _phases)
        {
            if (phase.Type == type)
                return phase;
        }

        return null;
    }

    private void SetPhase(PhaseType type)
    {
        var phase = FindPhase(type);

        // When no phase has this type, the error is logged and _currentPhase stays unchanged, so
        // the caller's Enter runs on the previous phase again.
        if (phase == null)
        {
            Debug.LogErrorFormat("Can't find Phase Type - {0}", type);
            return;
        }

        _currentPhase = phase;
        // Fires before the new phase's Enter is called by the caller.
        OnPhaseChanged?.Invoke(type);
    }

    public void ChangeToNextPhase()
    {
        _currentPhase.Quit();

        // 각 페이즈에서 액션이 바뀔 수 있으니 캐릭터 상태체크
        if (_currentPhase.Type == PhaseType.Result)
        {
            // At the last turn nothing calls Enter on a new phase here. Play continues only
            // through the popups or the free-mode result callback.
            if (IsLastTurnOnWeek)
            {
                if (_isFreeMode)
                {
                    MouseControl.Clear();

                    // A week that fails its goal shows game over. A cleared week goes to the
                    // result popup, which handles the next phase itself.
                    if( !FM_StageManager.Instance.CheckClearThisWeek() )
                    {
                        GameOverPopup.Instance.ShowWhenFailToAchiveGoalOnFreeMode();
                    }
                    else
                    {
                        ShowGameResultPopupByStageClearOnFM(false);
                    }
                }
                else
                {
                    //플레이어가 죽었다면 스테이지 최종 결과는 무조건 실패
                    if (QuestManager.Instance.CheckStageClearAtLastTurn())
                    {
                        // Stage cleared: the result popup is shown and no further turn runs.
                        GameResultPopup.Instance.Show();
                        return;
                    }

                    //at last turn, there are essential quests to be finished
                    var list = QuestManager.Instance.DrawedQuestItems.FindAll(x => x.IsEssential && x.IsFailed);
                    if (list.Count != 0)
                    {
                        GameOverPopup.Instance.ShowWhenQuestsFailOnResultPhase(list);
                    }
                }
            }
            else
            {
                if (QuestManager.Instance.CheckStageFailedDuringStage())
                {
                    var failQuestList = QuestManager.Instance.DrawedQuestItems.FindAll(x => x.IsEssential && x.IsFailed);
                    if (failQuestList.Count != 0)
                    {
                        GameOverPopup.Instance.ShowWhenQuestsFailOnResultPhase(failQuestList);
                    }
                }
                else
                {
                    if (_isFreeMode)
                    {
                        FM_StageManager.Instance.OnEndTurn(false);

                        //!! 여관에 이미 들어온 상황 (최종결과 Phase 전이긴 하지만 어차피 들어온 상황)
                        if (FM_StageManager.Instance.CurPeriod == PeriodOfDay.MORNING)
                        {
                            AutoSaveStage(FM_StageManager.Instance.DayCountOnWeek, _isFreeMode);
                        }
                    }
                    else
                    {
                        StageManager.Instance.OnEndTurn();
                        if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.MORNING)
                        {
                            AutoSaveStage(StageManager.Instance.DayCount, _isFreeMode);
                        }
                    }
                    PhaseType phaseType = GetNextPhaseType();
                    SetPhase(phaseType);
                    _currentPhase.Enter();
                }
            }
        }
        else
        {
            if(_currentPhase.Type == PhaseType.Move)
                _isQuickLoading = false;

            PhaseType phaseType = GetNextPhaseType();
            SetPhase(phaseType);
            _currentPhase.Enter();
        }
    }

    private PhaseType GetNextPhaseType()
    {
        // Any phase other than Result advances to the next PhaseType value, so the enum's
        // declaration order is the play order; Result wraps back to SetupTurn.
        PhaseType phaseType = (_currentPhase.Type == PhaseType.Result)
            ? PhaseType.SetupTurn
            : _currentPhase.Type + 1;

        // Battle is entered only when CharacterManager reports a character in battle. For example,
        // when Type + 1 is Battle but BeInBattle is false, the next phase is EnterInn.
        if (phaseType == PhaseType.Battle)
        {
            phaseType = (CharacterManager.Instance.BeInBattle) ? PhaseType.Battle : PhaseType.EnterInn;
            if (phaseType == PhaseType.Battle)
            {
                _alreadyBattle = true;
            }
        }

        return phaseType;
    }

    private void AutoSaveStage(int dayCount, bool isFreeMode)
    {
        // The branch reads StageView's mode, not the isFreeMode argument. Free mode saves with
        // DayCountOnWeek, and the extra free-mode save runs only when dayCount is 1.
        if (StageView.Instance.IsFreeMode)
        {
            Debug.Log($"### {dayCount}일차 저장 - {this._currentPhase}");
            FM_StageManager.Instance.UpdateEquipSkillInfos();
            StageSaveManager.Instance.SaveStageData(FM_StageManager.Instance.DayCountOnWeek, true);

            //data for free mode
            if(dayCount == 1)
            {
                CommonMethods.SaveGameForFreeMode();
            }

            return;
        }

        // Story mode records the stage data for this day, then writes the stage save.
        RecordDataManager.Instance.SaveStageData(dayCount);
        CommonMethods.SaveGameForStage();
    }

    public void ShowGameResultPopupByStageClearOnFM(bool isForDevClear)
    {
        // Gold, token and last-week values are read before the wrap-up calls below change them, so
        // the popup can show before and after values.
        int goldBefore = InnManagerOnStage.Instance.FM_curGold;
        int tokenBefore = InnManagerOnStage.Instance.FM_curToken;
        bool isLastWeek = FM_StageManager.Instance.CurFmThemeInfo.IsLastWeek(true);
        InnManagerOnStage.Instance.WrapUpGoldAndTokenOnWeekForFM();
        FM_StageManager.Instance.WrapUpRewardsOnThisWeek();

        if (isForDevClear)
        {
            // With the flag set, 20 tokens are added after the weekly wrap-up.
            InnManagerOnStage.Instance.AddDirectlyTokenFmAndUpdateUI(20);
        }

        GameResultPopup_FM.Instance.Show_FM(goldBefore, tokenBefore, isLastWeek,
        () =>
        {
            // Runs when the popup finishes. OnEndWeek reports whether the whole run is cleared,
            // which decides between restarting for the next week and showing the final result
            // view.
            bool isAllClear = FM_StageManager.Instance.OnEndWeek(isForDevClear);
            if (!isAllClear)
            {
                StageView.Instance.RestartStage_FM(() => {
                    
                    // The current phase is still Result here, so this enters SetupTurn and then
                    // saves the new week's first day.
                    PhaseType phaseType = GetNextPhaseType();
                    SetPhase(phaseType);
                    _currentPhase.Enter();

                    AutoSaveStage(FM_StageManager.Instance.DayCountOnWeek, _isFreeMode);
                });
            }
            else
            {
                Managers.Instance.Achievments.Check_ByClearFreeMode_LastWeek();
                Managers.Instance.Achievments.Check_ByClearFreeMode_LastRank(FM_StageManager.Instance.CurFmThemeInfo.ThemeRank);
                ViewLoader.Instance.LoadView(ViewType.FM_ResultView, -1, null);
            }
        });
    }

    /// <summary>
    /// Chooses the free-mode week check or the story-stage last-turn check, depending on the mode
    /// passed to StartGame or QuickLoadGame.
    /// </summary>
    private bool IsLastTurnOnWeek => _isFreeMode ? FM_StageManager.Instance.IsLastTurnOnWeek : StageManager.Instance.IsLastTurn;
    private PeriodOfDay CurPeriod => _isFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;

}
