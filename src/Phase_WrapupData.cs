public class Phase_WrapupData : Phase
{
    public override PhaseType Type { get => PhaseType.WrapupData; }

    protected override void OnEnter()
    {
        // 플래그/위습 관련 Quest에 도달 처리
        QuestManager.Instance.Check_WrapupOnEnter();
        // Goal checks use the free mode theme or the story theme, depending on mode.
        ThemeInfo curThemeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        curThemeInfo.CheckGoal_WrapupOnEnter();

        InnEventManager.Instance.CheckToBeRepairedPortalOnThisTurnForQClearTempWeek10();
    }

    protected override void OnQuit() { }

    protected override void OnExecute()
    {
        // GameData의 level, exp 값 갱신
        WorkerManager.Instance.WrapupWispsData(Type);

        // GameData의 skillPoint 값 갱신
        SkillManager.Instance.WrapupSkillsData();

        // GameData의 Hpn Case 정보 갱신
        HappeningCaseManager.Instance.WrapupHpnCasesInGameData();

        // GameData의 Quest 정보 갱신
        QuestManager.Instance.WrapupQuestItemsInGameData();

        // 문서 재획득 가능하도록 설정
        HappeningCaseManager.Instance.ResetDataForReactedHpn(CurPeriod == PeriodOfDay.NIGHT);
    }

    public override bool CheckEndPhase()
    {
        return true;
    }
}
