/*
 * Checks that both camps have reached a goal fame tier parsed by name from the success parameter.
 * A camp counts if its current tier is at or above the goal, or else if it owns the inn tiles that
 * the table lists for the goal tier in that camp. Tiers and tiles are read from the stage, the
 * saved record or the lobby, depending on the view. Checks return only SUCCESS or FAILED.
 */
using System;

public class MgCondition_FameBoth : MgCondition
{
    private FameTier        _goalTier;
    private string          _paramStrForCond = "";




    public override bool IsDirectlySuccess { get { return false; } }
    public override bool IsDirectlyFailed { get { return false; } }
    public override string ParamStrForCond { get { return _paramStrForCond; } }

    public override string RefStrForProgressInfo { get { return ""; } }



    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }
    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        // Enum.Parse throws if the parameter names no FameTier member.
        _goalTier = (FameTier)Enum.Parse(typeof(FameTier), _orgParam_success);

        string strkey;
        switch (_goalTier)
        {
            case FameTier.BRONZE: strkey = "fTier_name_M2_bronze"; break;
            case FameTier.SILVER: strkey = "fTier_name_M3_silver"; break;
            case FameTier.GOLD: strkey = "fTier_name_M4_gold"; break;
            case FameTier.PLATINUM: strkey = "fTier_name_M5_platinum"; break;
            // Any other tier, WOOD included, uses the wood name.
            default: strkey = "fTier_name_M1_wood"; break;
        }

        _paramStrForCond = Localization.Get(strkey);
    }





    //저장된 값이 없어서(고정값), PlayerData에 있는 현재 명성 등급 상태 사용
    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
    }


    //NOTE : Stage에서 일찍 실패를 알려주지 않고, 마지막 FinalJudge단계에서 체크
    // (Monthly Result는 Monthly Result에서 계획별 성공여부 체크)
    // (LobbyView에서는 비활용)
    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // Evaluated from current tiers and tiles on every call; NOT_YET is never returned.
        return HasArchieveGoalTier ? MgCondState.SUCCESS : MgCondState.FAILED;
    }

    //NOTE : State 변경/가짜통지 발생 여지 없음 - 불필요
    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        return HasArchieveGoalTier ? MgCondState.SUCCESS : MgCondState.FAILED;
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        return curCondState == MgCondState.NOT_YET ? ReloadMonthlyGoalProgressState() : curCondState;
    }


    private bool HasArchieveGoalTier
    {
        get
        {
            // Uses a non-short-circuit &, so both camps are always evaluated, even when mountain
            // already fails.
            var archievedBothTier = HasAchievedGoalTier(CampType.MOUNTAIN) & HasAchievedGoalTier(CampType.SEASIDE);
            return archievedBothTier;
        }
    }
    private FameTier GetFameTier(CampType camp)
    {
        var isForStageOrFreemode = IsStageView || IsFreeMode;

        switch (camp)
        {
            // The stage and free mode read live statistics; other views cast the saved integer
            // tier.
            case CampType.MOUNTAIN: return isForStageOrFreemode
                    ? InnManagerOnStage.Instance.CampStat_Mou.CurFameTier
                    : (FameTier)RecordDataManager.Instance.RecordData.intFameTier_MOU;

            case CampType.SEASIDE: return isForStageOrFreemode
                    ? InnManagerOnStage.Instance.CampStat_Sea.CurFameTier
                    : (FameTier)RecordDataManager.Instance.RecordData.intFameTier_SEA;
        }
        // Any camp other than mountain or seaside counts as WOOD.
        return FameTier.WOOD;
    }
    private bool HasAchievedGoalTier(CampType camp)
    {
        var isForStageOrFreemode = IsStageView || IsFreeMode;
        var isLobbyView = IsLobbyView;

        // Reaching the tier is enough; the inn tile check below is only a fallback for camps still
        // below it.
        if (GetFameTier(camp) >= _goalTier) { return true; }

        //NOTE : 현재 명성 등급보다 낮다면, 이웃 요정 체크 - FameTierConditionViewer.cs 참고
        var critTierInfo = TableDataManager.Instance.FindFameTierInfoData(_goalTier, camp);
        // Stage or free mode: the stage's fame info for the camp decides, and missing info counts
        // as not achieved.
        if (isForStageOrFreemode) { return InnManagerOnStage.Instance.GetFameInfo(camp)?.CheckOwnedInnTiles(critTierInfo) ?? false; }
        // Views that are neither stage, free mode nor lobby read tile ownership from the saved
        // record.
        if (!isLobbyView) { return RecordDataManager.Instance.CheckOwnedInnTilesForFameTier(critTierInfo); }
        return LobbyManager.Instance.GetFameInfo(camp)?.CheckOwnedInnTiles(critTierInfo) ?? false;
    }
}
