/// <summary>
/// Applies only to the quest whose UName is "goal_t05s01_4". It fails once a checked happening
/// resolves to one of two listed outcomes, and otherwise succeeds at judgment. For every other
/// quest a check just returns the quest's current done type. The counter is reset on both init and
/// quick load, so it does not carry across a save.
/// </summary>
public class QCondition_OnlyCode : QuestCondition
{
    /* 05 유치 초기 선택을 조건으로 사용
     * 
     * 코테 2-3 초기옵션 아님.
     */

    private int _checkCount;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        _checkCount = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        _checkCount = 0;
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Starting from the quest's own done type means a check never changes the outcome for
        // other quests.
        QuestDoneType result = _refQuest.QDoneType;

        if (_refQuest.UName == "goal_t05s01_4")
        {
            // The first listed item counts whenever it is the matched item; the second counts only
            // when IsOccurResultB reports true for the same parameter.
            string copedItemName = HappeningCaseManager.Instance.FindCopedItemName(extraStrParam, true);
            bool isResultB = HappeningCaseManager.Instance.IsOccurResultB(extraStrParam, true);
            if (copedItemName == "hpnS_t05w1_choteh2_choice2")
            {
                _checkCount++;
            }
            else if (copedItemName == "hpnS_t05w1_choteh3_choice2")
            {
                if (isResultB)
                {
                    _checkCount++;
                }
            }

            // A single counted occurrence is enough to fail the quest.
            if (_checkCount > 0)
            {
                result = QuestDoneType.FAILED;
            }

            return result;
        }

        return result;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            // Still NOT_YET at judgment means none of the listed outcomes was seen.
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return curDoneType;
        }
    }
}
