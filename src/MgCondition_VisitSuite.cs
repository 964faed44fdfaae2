/*
 * Counts visitors who want a suite and whose check-in room position resolves to a SUITE room in
 * their camp, as reported while the stage view is active. The goal succeeds once that count
 * reaches the criterion parsed from the success parameter, and it fails at the end if it is still
 * pending.
 */
using UnityEngine;

public class MgCondition_VisitSuite : MgCondition
{
    private string _paramStrForCond = "";

    private int _criterion;
    private int _curVisitorNum;

    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => $"{_curVisitorNum}/{_criterion}";
    public override string CurValue_Stage => $"{_curVisitorNum}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curVisitorNum);
        }
        else
        {
            _curVisitorNum = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        // An unparsable parameter gives a criterion of 0, so the first suite-seeking visitor
        // returns SUCCESS.
        int.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curVisitorNum);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            return _refMonGoal.MgCondState;
        }

        if (refObjParam == null)
        {
            return _refMonGoal.MgCondState;
        }

        // Only an exact CharacterInStage is accepted. Other types are logged and ignored.
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            Debug.Log("Error - Must Visitor (Monthly Goal)");
            return _refMonGoal.MgCondState;
        }

        CharacterInStage refCharacter = (CharacterInStage)refObjParam;
        // Visitors who do not want a suite return the stored state without re-checking the
        // threshold.
        if (refCharacter.WantSuite == false)
        {
            return _refMonGoal.MgCondState;
        }
        else
        {
            // The room type is looked up from the check-in position and camp at the time of the
            // event. A suite-seeking visitor in another room type is not counted, but still gets
            // the threshold result below.
            RoomType refRoomType = InnTileManager.Instance.GetRoomTypeByPosIndex(refCharacter.ChkInRoomPos, refCharacter.Camp);
            if (refRoomType == RoomType.SUITE)
            {
                _curVisitorNum++;
            }

            // Example: with a criterion of 4, the third counted visitor gives NOT_YET and the
            // fourth gives SUCCESS.
            if (_criterion > _curVisitorNum)
            {
                return MgCondState.NOT_YET;
            }

            return MgCondState.SUCCESS;
        }
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Applies the same threshold to a restored count after a load, with no new event.
        if (_criterion > _curVisitorNum)
        {
            return MgCondState.NOT_YET;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A goal that is still pending at the end fails, while decided states pass through.
        if (curCondState != MgCondState.NOT_YET)
        {
            return curCondState;
        }

        return MgCondState.FAILED;
    }
}
