/*
 * Counts units sold during a stage against a target parsed from the success parameter. On the
 * stage view each check adds one sale and reports SUCCESS once the count reaches the target. In
 * other views a check instead asks whether the target can still be reached from the current count,
 * the stock and 30 units per remaining week; if it cannot, the result is FAILED, otherwise the
 * goal's stored state is kept. Any state still NOT_YET at final judgement becomes FAILED.
 */
using System;
using UnityEngine;

public class MgCondition_AniseCB : MgCondition
{
    /// <summary>
    /// Target count; it is 0 if the parameter is not an integer, because TryParse writes 0 on
    /// failure.
    /// </summary>
    private int             _criterion;
    private int             _curNumCbSold = 0;
    private string          _paramStrForCond = "";
    
    
    public override bool IsDirectlySuccess { get { return true; } } //NOTE : For Stage에서만 조건 달성 시 알림 연출할 수 있도록
    public override bool IsDirectlyFailed { get { return false; } } //NOTE : For CbShop
    
    public override string ParamStrForCond { get { return _paramStrForCond; } }
    public override string RefStrForProgressInfo { get { return $"{_curNumCbSold}/{_criterion}"; } }


    public override string CurValue_Stage { get { return $"{_curNumCbSold}"; } }




    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
        if (isForLoad)
            Int32.TryParse(refMonGoal.CurValueForCheck_Sum, out _curNumCbSold); //NOTE : 실패할 일은 없음
        else
            _curNumCbSold = 0;
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        Int32.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        Int32.TryParse(savedValueForQuickLoad, out _curNumCbSold);
    }




    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            return CheckMgProgressStateAtStage();
        }
        else
        {
            return CheckMgProgressStateAtLobby();
        }
    }
    private MgCondState CheckMgProgressStateAtStage()
    {
        // Every stage-view check adds exactly one sale, so calling it more than once per sale
        // inflates the count.
        _curNumCbSold++;
        var condState = _curNumCbSold >= _criterion ? MgCondState.SUCCESS : MgCondState.NOT_YET;

        Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: " +
                  $"{_curNumCbSold} / {_criterion} [{condState}] (Stage)");

        return condState;
    }
    private MgCondState CheckMgProgressStateAtLobby()
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        { //NOTE : Statistics
            return _refMonGoal.MgCondState;
        }

        //NOTE : Reward
        int remainWeeks = DIConstants.WeekCountPerMonth - RecordDataManager.Instance.CurThemeInfo.WeeklyNum + 1; //NOTE : Reward 보상받을 주차도 미리 포함
        // Only the upper bound is clamped; with WeeklyNum 0 and 4 weeks per month, 5 is cut back
        // to 4.
        remainWeeks = remainWeeks > DIConstants.WeekCountPerMonth ? DIConstants.WeekCountPerMonth : remainWeeks;

        int cbForRemainWeeks = 30 * remainWeeks;
        int cbStock = RecordDataManager.Instance.RecordData.curAeStock;
        // Example: target 200, 50 sold, stock 20 and 3 weeks (90) give 160 < 200, so FAILED.
        // Otherwise the goal's current state is kept rather than reported as SUCCESS.
        var condState = _curNumCbSold + cbStock + cbForRemainWeeks >= _criterion ? _refMonGoal.MgCondState : MgCondState.FAILED;
        
        Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: " +
                  $"{_curNumCbSold} / {_criterion} [{condState}] (Lobby)");

        return condState;
    }
    /// <summary>
    /// Stage-side estimate of units still obtainable: 0 in free mode; otherwise 30 per remaining
    /// week, excluding the current week and clamped to 0..WeekCountPerMonth, plus the stage's
    /// stock.
    /// </summary>
    private int CalculateRemainCbCount
    {
        get
        {
            if (StageView.Instance.IsFreeMode) { return 0; }
            
            int remainWeeks = DIConstants.WeekCountPerMonth - RecordDataManager.Instance.CurThemeInfo.WeeklyNum;
            remainWeeks = remainWeeks < 0 ? 0 : remainWeeks;
            remainWeeks = remainWeeks > DIConstants.WeekCountPerMonth ? DIConstants.WeekCountPerMonth : remainWeeks;

            int cbForRemainWeeks = 30 * remainWeeks;
            int cbStock = InnManagerOnStage.Instance.AniseEventCon.AeCount_CbStock;
            return cbForRemainWeeks + cbStock;
        }
    }



    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Returns the stored state without recounting.
        return _refMonGoal.MgCondState; //NOTE : Quickload 직후 - 보류
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A target not reached by final judgement counts as failed.
        return curCondState == MgCondState.NOT_YET ? MgCondState.FAILED : curCondState;
    }
}
