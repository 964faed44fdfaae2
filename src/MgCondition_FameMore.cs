using System;

/// <summary>
/// Checks that a fame tier is reached, either in one camp or, for any other camp value, in both.
/// The parameter holds the camp and the tier name joined by DIConstants.SeparatorChar, and the tier
/// is compared by its integer value. Checks only report SUCCESS or NOT_YET, so a goal still unmet
/// stays pending until FinalJudge, which re-reads the tiers and turns it into SUCCESS or FAILED.
/// Unlike the both-camps goal, it has no inn tile fallback.
/// </summary>
public class MgCondition_FameMore : MgCondition
{
    private int             _criterion;
    private CampType        _targetCamp;
    private string          _paramStrForCond = "";




    public override bool IsDirectlySuccess { get { return true; } }
    public override bool IsDirectlyFailed { get { return false; } }
    public override string ParamStrForCond { get { return _paramStrForCond; } }

    public override string RefStrForProgressInfo { get { return ""; } }



    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }
    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        // Needs at least two elements, camp and then tier; a missing element throws an index
        // exception, and an unknown name makes Enum.Parse throw.
        var spArr = _orgParam_success.Split(DIConstants.SeparatorChar);
        _targetCamp = (CampType)Enum.Parse(typeof(CampType), spArr[0]);

        var goalTier = (FameTier)Enum.Parse(typeof(FameTier), spArr[1]);
        // Stored as the enum's integer value and compared with each camp's tier the same way.
        _criterion = (int)goalTier;

        string strkey;
        switch (goalTier)
        {
            case FameTier.BRONZE: strkey = "fTier_name_M2_bronze"; break;
            case FameTier.SILVER: strkey = "fTier_name_M3_silver"; break;
            case FameTier.GOLD: strkey = "fTier_name_M4_gold"; break;
            case FameTier.PLATINUM: strkey = "fTier_name_M5_platinum"; break;
            default: strkey = "fTier_name_M1_wood"; break;
        }

        _paramStrForCond = Localization.Get(strkey);
    }


    //저장된 값이 없어서, success/failed에 대해서만 체크
    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    { //NOTE : 애초에 Success / Failed / Judge Progress 중 하나로 규격화해서 사용
    }


    //NOTE : Stage에서는 마지막 체크
    //      Stage on Result & Monthly Result에서는 성공여부 체크
    //          * 참고 : DataManager에서 LoadPresetMonthlyGoalTable 참고
    //      LobbyView에서는 비활용 - state에서 정보를 활용하면 되므로
    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        switch (_targetCamp)
        {
            case CampType.MOUNTAIN:
                // The goal is met once the camp's tier is at or above the criterion; below it the
                // goal stays pending rather than failing.
                return _criterion > (int)GetCurFameTier(CampType.MOUNTAIN) ? MgCondState.NOT_YET : MgCondState.SUCCESS;
            case CampType.SEASIDE:
                return _criterion > (int)GetCurFameTier(CampType.SEASIDE) ? MgCondState.NOT_YET : MgCondState.SUCCESS;

            // Both camps must reach the tier. For example, with goal SILVER, seaside GOLD and
            // mountain BRONZE, the mountain camp is below the goal, so the result is NOT_YET.
            default: //NOTE : Case Both
                var seaFameTier = GetCurFameTier(CampType.SEASIDE);
                var mouFameTier = GetCurFameTier(CampType.MOUNTAIN);
                return _criterion > (int)seaFameTier || _criterion > (int)mouFameTier ? MgCondState.NOT_YET : MgCondState.SUCCESS;
        }
    }

    //NOTE : State 변경/가짜통지 발생 여지 없음
    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        switch (_targetCamp)
        {
            case CampType.MOUNTAIN:
                return _criterion > (int)GetCurFameTier(CampType.MOUNTAIN) ? MgCondState.NOT_YET : MgCondState.SUCCESS;
            case CampType.SEASIDE:
                return _criterion > (int)GetCurFameTier(CampType.SEASIDE) ? MgCondState.NOT_YET : MgCondState.SUCCESS;

            default: //NOTE : Case Both
                var seaFameTier = GetCurFameTier(CampType.SEASIDE);
                var mouFameTier = GetCurFameTier(CampType.MOUNTAIN);
                return _criterion > (int)seaFameTier || _criterion > (int)mouFameTier ? MgCondState.NOT_YET : MgCondState.SUCCESS;
        }
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A pending state is re-evaluated; a tier still below the goal now becomes FAILED instead
        // of NOT_YET.
        return curCondState == MgCondState.NOT_YET ? ReloadMonthlyGoalProgressState() == MgCondState.SUCCESS ? MgCondState.SUCCESS : MgCondState.FAILED : curCondState;
    }

    

    private FameTier GetCurFameTier(CampType camp)
    {
        switch (camp)
        {
            // Stage view or free mode reads live statistics; other views cast the saved integer
            // tier.
            case CampType.MOUNTAIN: return IsStageView || IsFreeMode
                    ? InnManagerOnStage.Instance.CampStat_Mou.CurFameTier
                    : (FameTier)RecordDataManager.Instance.RecordData.intFameTier_MOU;

            case CampType.SEASIDE: return IsStageView || IsFreeMode
                    ? InnManagerOnStage.Instance.CampStat_Sea.CurFameTier
                    : (FameTier)RecordDataManager.Instance.RecordData.intFameTier_SEA;
        }
        return FameTier.WOOD;
    }
}
