/// <summary>
/// Fails once the current doubt of either the mountain or the seaside camp reaches its maximum, and
/// succeeds at judgment if that never happened. No state is kept, so quick load only re-runs Init.
/// </summary>
public class QCondition_NoDoubtAlert : QuestCondition
{
    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Both camps must stay strictly below their maximum; a camp at exactly its maximum, such
        // as 5 of 5, fails the quest.
        if (InnManagerOnStage.Instance.CampStat_Mou.CurDoubt < InnManagerOnStage.Instance.CampStat_Mou.MaxDoubt
            && InnManagerOnStage.Instance.CampStat_Sea.CurDoubt < InnManagerOnStage.Instance.CampStat_Sea.MaxDoubt)
        {
            return QuestDoneType.NOT_YET;
        }

        return QuestDoneType.FAILED;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return curDoneType;
        }
    }
}
