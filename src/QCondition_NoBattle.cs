/// <summary>
/// Fails the quest as soon as a progress check sees a battle in progress, and otherwise lets it
/// succeed at judgment. In free mode any battle fails it. Outside free mode, a battle during the
/// week whose uName is "theme01_stage02" does not fail it. No state is kept, so quick load only
/// re-runs Init.
/// </summary>
public class QCondition_NoBattle : QuestCondition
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
        bool isFailed = false;

        // Without a battle the check always stays NOT_YET, whatever the mode or week.
        if (CharacterManager.Instance.BeInBattle)
        {
            if (StageView.Instance.IsFreeMode)
            {
                isFailed = true;
            }
            else if (StageManager.Instance.CurWeekInitData.uName == "theme01_stage02")
            {
                isFailed = false;
            }
            else
            {
                isFailed = true;
            }
        }
        else
        {
            isFailed = false;
        }

        if (!isFailed)
        {
            return QuestDoneType.NOT_YET;
        }

        return QuestDoneType.FAILED;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        UnityEngine.Debug.Log($"[Quest] {_refQuest.L10N_Title} {_refQuest.QDoneType} ({curDoneType})- prev JudgeResult");

        if (curDoneType == QuestDoneType.NOT_YET)
        {
            // Reaching judgment still NOT_YET means no check ever saw a failing battle.
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return curDoneType;
        }
    }
}
