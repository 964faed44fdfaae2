/*
 * Base class for one monthly goal's success condition. Init stores the goal, picks the success
 * parameter string for the current difficulty from the goal's table row, and then has the subclass
 * parse it in SetCriterionInfos. ReloadByChangeDifficulty repeats the parameter and parsing steps
 * for a given difficulty and then re-evaluates progress. The defaults report NOT_YET from checks
 * and pass any state unchanged through FinalJudge; subclasses override both and turn a leftover
 * NOT_YET into an outcome. Difficulty and free-mode status depend on which view is currently
 * loaded.
 */
using UnityEngine;

public abstract class MgCondition
{
    protected MonthlyGoal _refMonGoal;
    /// <summary>
    /// Raw success parameter for the chosen difficulty; each subclass parses it in
    /// SetCriterionInfos, so it has to be set first.
    /// </summary>
    protected string _orgParam_success;
    //----------------------------------------------------------- abstract members
    public abstract void ReInitByQuickLoad(string savedValueForQuickLoad);
    protected abstract void SetCriterionInfos(MonthlyGoal refMonGoal); //NOTE : 난이도에 따라 달라질 수 있는 내용 - 세부정보(설명), 원하는 성공 조건 (엄밀히 말하면 조건은 고정, 그 값만 달라짐)
    public abstract MgCondState ReloadMonthlyGoalProgressState();





    //----------------------------------------------------------- virtual members
    public virtual string RefStrForProgressInfo { get { return ""; } } //NOTE : For [DI_TPart_MonGoalProgress]
    public virtual string CurValue_Stage { get { return ""; } } //NOTE : For [DI_TPart_MonGoalProgress (Stage)]
    public virtual string ParamStrForCond { get { return ""; } } //NOTE : For [DI_TPart_MonGoalCond]



    public virtual bool IsDirectlySuccess { get { return false; } } //NOTE : For 즉시 성공 조건들 - 조기출력
    public virtual bool IsDirectlyFailed { get { return false; } } //NOTE : For 즉시 실패 조건들 - 조기출력





    //----------------------------------------------------------- common
    public virtual void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        _refMonGoal = refMonGoal;
        SetOrgParam(refMonGoal);
        // SetOrgParam must run before SetCriterionInfos, because the subclass parses the string
        // that SetOrgParam stores.
        SetCriterionInfos(refMonGoal);
    }
    public virtual void ReloadByChangeDifficulty(DifficultyType toBe)
    {
        SetOrgParam(_refMonGoal, toBe);
        SetCriterionInfos(_refMonGoal);
        // Runs after the new criterion is parsed, so subclasses that cache counts or flags while
        // reloading recompute them against the new value.
        ReloadMonthlyGoalProgressState();
    }
    protected void SetOrgParam(MonthlyGoal refMonGoal, DifficultyType difficulty)
    {
        var foundData = TableDataManager.Instance.FindMonthlyGoalData(refMonGoal.UID);
        switch (difficulty)
        {
            case DifficultyType.NORMAL: _orgParam_success = foundData.checkParamNormal; break;
            case DifficultyType.HARD: _orgParam_success = foundData.checkParamHard; break;
            // Any difficulty other than NORMAL or HARD, EASY included, uses the easy parameter.
            case DifficultyType.EASY: default: _orgParam_success = foundData.checkParamEasy; break;
        }
    }
    protected void SetOrgParam(MonthlyGoal refMonGoal)
    {
        DifficultyType curDif;
        // In the stage view, free mode takes the free-mode stage difficulty and normal play takes
        // the recorded one; the free-mode result view always takes the free-mode difficulty; every
        // other view takes the recorded difficulty.
        switch (ViewLoader.Instance.CurrentViewType)
        {
            case ViewType.StageView: curDif = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty; break;
            case ViewType.FM_ResultView: curDif = FM_StageManager.Instance.Difficulty; break;
            default: curDif = RecordDataManager.Instance.GetCurDifficulty; break;
        }
        SetOrgParam(refMonGoal, curDif);
    }
    public virtual MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        return MgCondState.NOT_YET;
    }
    public virtual MgCondState FinalJudge(MgCondState curCondState)
    {
        return curCondState;
    }

    //NOTE : Common
    protected bool IsFreeMode {
        get {
            // Free mode is true on the free-mode result view, follows the stage's own flag on the
            // stage view, and is false in every other view.
            switch (ViewLoader.Instance.CurrentViewType)
            {
                case ViewType.StageView: return StageView.Instance.IsFreeMode;
                case ViewType.FM_ResultView: return true;
                default: return false;
            }
        }
    }
    protected bool IsStageView {
        get { return ViewLoader.Instance.CurrentViewType == ViewType.StageView; }
    }
    protected bool IsLobbyView {
        get {return ViewLoader.Instance.CurrentViewType == ViewType.InnLobbyView; }
    }
}
