/*
 * Fails the quest when a visiting character's camp breaks a rule chosen by the success parameter,
 * and succeeds at judgement if nothing failed. A parameter of "0" checks visitors against the camp
 * hit by this turn's portal accident; any other value requires visitors to come from the quest's
 * own camp.
 */
using static GameDefine;

public class QCondition_VisitCampOnly : QuestCondition
{
    bool _needForChkPortalAccident;
    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _needForChkPortalAccident = _orgParam_success == "0";
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Payloads that are not characters leave the state pending.
        if (refObjParam.GetType() != typeof(CharacterInStage))
            return QuestDoneType.NOT_YET;

        var curChar = (CharacterInStage)refObjParam;
        if (_needForChkPortalAccident)
        {
            if (curChar.Camp == InnManagerOnStage.Instance.VictimCampThisTurnByPortalAccident)
                return QuestDoneType.FAILED;
            else
                return QuestDoneType.NOT_YET;
        }
        else
        {
            if (curChar.Camp != _refQuest.Camp)
                return QuestDoneType.FAILED;
            else
                return QuestDoneType.NOT_YET;

        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // NOT_YET at the end means no violation was seen, so it becomes SUCCESS.
        return curDoneType == QuestDoneType.NOT_YET ? QuestDoneType.SUCCESS : curDoneType;
    }
}
