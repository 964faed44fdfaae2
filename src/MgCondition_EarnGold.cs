/*
 * Checks whether current gold reaches a target parsed from the success parameter. The gold value
 * is recomputed on every init, check and reload from a source chosen by view, so no progress is
 * saved and quick loads do nothing. Checks return only SUCCESS or FAILED, and the target is also
 * exposed through Criterion.
 */
using System;
using UnityEngine;

public class MgCondition_EarnGold : MgCondition
{
    private int             _criterion;
    private int             _curIncome;
    
    private string          _paramStrForCond = "";




    public override bool IsDirectlySuccess {get { return false; }}
    public override bool IsDirectlyFailed { get { return false; } }
    public override string ParamStrForCond { get { return _paramStrForCond; } }

    public override string RefStrForProgressInfo { get { return $"{_curIncome}/{_criterion}"; } }

    public int Criterion { get {return _criterion; } }


    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
        // Gold is read from live state, so loading and starting fresh work the same way.
        _curIncome = CalculateCurIncome;
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal) 
    {
        _paramStrForCond = _orgParam_success;
        Int32.TryParse(_orgParam_success, out _criterion);
    }





    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
    }






    //NOTE : Stage에서 일찍 실패를 알려주지 않고, 마지막 FinalJudge단계에서 체크 (LobbyView에서는 비활용)
    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        _curIncome = CalculateCurIncome;

        // With criterion 1000, an income of 999 gives FAILED and 1000 gives SUCCESS; NOT_YET is
        // never returned.
        if (_curIncome < _criterion) { return MgCondState.FAILED; }
        return MgCondState.SUCCESS;
    }

    //NOTE : State 변경/가짜통지 발생 여지 없음
    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        _curIncome = CalculateCurIncome;

        if (_curIncome < _criterion) { return MgCondState.FAILED; }
        return MgCondState.SUCCESS;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A pending state is resolved against current gold.
        return curCondState == MgCondState.NOT_YET ? ReloadMonthlyGoalProgressState() : curCondState;
    }


    //NOTE : Stage Manager or ViewState 직전값 사용
    private int CalculateCurIncome
    {
        get
        {
            // Free mode is checked first, so a free-mode stage uses the free-mode gold sum rather
            // than the stage's current gold.
            if (IsFreeMode)
            {
                return InnManagerOnStage.Instance.FM_curGoldSum; //NOTE : (InnManager + StageManager)로 조합 가능하지만, InnManager 참조 가능하도록 만들어 두었으므로, 그대로 진행
            }

            return IsStageView ? InnManagerOnStage.Instance.CurGold : RecordDataManager.Instance.RecordData.gold;
        }
    }
}
