/*
 * Visitor events reported while the stage view is active move a signed counter. Both the live
 * check and the reload compare its absolute value with the criterion. VISIT_GAP_LESS wants the gap
 * at or under the criterion, and the other variant wants it at or over. Neither direct flag is
 * set, and each evaluation returns SUCCESS or FAILED but never NOT_YET, so the state can swing
 * back and forth as visitors arrive.
 */
using System;
using UnityEngine;

/// <summary>
/// Tracks the difference between seaside and mountain visitors: seaside adds one, mountain takes one
/// away. The goal compares the size of that gap with the criterion.
/// </summary>
public class MgCondition_VisitGap : MgCondition
{
    private string _paramStrForCond = "";

    private int _criterion;
    /// <summary>
    /// The counter is signed: positive means more seaside visitors and negative more mountain ones.
    /// It is restored as a plain signed integer from the saved sum or the quick-load string.
    /// </summary>
    private int _curGapCount;
    private bool _isLess;

    public override bool IsDirectlySuccess => false;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo
    {
        get
        {
            // The text shows the absolute gap next to the leading camp's emblem: with a gap of -3
            // the mountain side leads by 3.
            string absStr = $"{Math.Abs(_curGapCount)}";
            // Both emblem names are fetched by casting the camp enum to an index into the
            // sprite-name table.
            string mouStr = DICommonResourceNames.SpriteName_CampEmblem[(int)CampType.MOUNTAIN];
            string seaStr = DICommonResourceNames.SpriteName_CampEmblem[(int)CampType.SEASIDE];

            // With a gap of 2, the text is the absolute value followed by the seaside emblem, a
            // greater-than sign and the mountain emblem.
            if (_curGapCount > 0)
            {
                return absStr + "," + seaStr + ">" + mouStr;
            }

            if (_curGapCount < 0)
            {
                return seaStr + "<" + absStr + "," + mouStr;
            }

            // A gap of zero shows 0 with an equals sign between the two emblems.
            return "0," + seaStr + "=" + mouStr;
        }

    }
    public override string CurValue_Stage => $"{_curGapCount}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curGapCount);
        }
        else
        {
            _curGapCount = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        // An unparsable parameter gives a criterion of 0. The at-least variant then succeeds on
        // any gap, and the LESS variant succeeds only at zero.
        int.TryParse(_orgParam_success, out _criterion);

        // Any condition type other than VISIT_GAP_LESS is treated as the at-least variant.
        _isLess = _refMonGoal.ConditionType == MgCondType.VISIT_GAP_LESS;
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curGapCount);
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

        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            Debug.Log("Error - Must Visitor (Monthly Goal)");
            return _refMonGoal.MgCondState;
        }

        CharacterInStage refChr = (CharacterInStage)refObjParam;
        // Visitors of any other camp leave both the gap and the goal's state unchanged.
        if (refChr.Camp == CampType.SEASIDE)
        {
            _curGapCount++;
        }
        else if (refChr.Camp == CampType.MOUNTAIN)
        {
            _curGapCount--;
        }
        else
        {
            return _refMonGoal.MgCondState;
        }

        MgCondState retState;
        if (_isLess)
        {
            // Example with a criterion of 2 and a gap of -3: LESS checks 2 >= 3, which is false,
            // so it returns FAILED, while the at-least variant returns SUCCESS. Using the absolute
            // value means it does not matter which camp leads.
            retState = (_criterion >= Math.Abs(_curGapCount)) ? MgCondState.SUCCESS : MgCondState.FAILED;
        }
        else
        {
            retState = (_criterion <= Math.Abs(_curGapCount)) ? MgCondState.SUCCESS : MgCondState.FAILED;
        }
        // 개발테스트 ----------------------------------------
        Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curGapCount} / {_criterion} [{retState}]");

        return retState;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        MgCondState retState;
        // Uses the same rule as the live check, so a restored gap gives the same state without a
        // new visitor.
        if (_isLess)
        {
            retState = (_criterion >= Math.Abs(_curGapCount)) ? MgCondState.SUCCESS : MgCondState.FAILED;
        }
        else
        {
            retState = (_criterion <= Math.Abs(_curGapCount)) ? MgCondState.SUCCESS : MgCondState.FAILED;
        }
        // 개발테스트 ----------------------------------------
        Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curGapCount} / {_criterion} [{retState}]");

        return retState;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A NOT_YET passed in is replaced by a fresh evaluation of the current gap. Decided states
        // are kept.
        if (curCondState == MgCondState.NOT_YET)
        {
            return ReloadMonthlyGoalProgressState();
        }

        return curCondState;
    }
}
