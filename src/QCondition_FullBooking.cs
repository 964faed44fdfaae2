/*
 * Counts how often a progress check finds the inns fully booked, and succeeds once that count
 * reaches a target taken from the success parameter. Init parses the target and resets the count.
 * A quick load re-runs Init, then restores the count from the saved check string, which
 * ParamForCheck writes as the bare number. Each CheckQuestProgressState call adds at most one, so
 * the count measures checks that saw a full house rather than guests. A quest still NOT_YET at
 * judgment ends as FAILED.
 */
using System;

public class QCondition_FullBooking : QuestCondition
{
    private string _paramSforDesc = "";
    public override string ParamSforDesc { get { return _paramSforDesc; } }
    public override string ParamForCheck { get { return string.Format("{0}", _curFBCount); } }
    public override string RefProgressInfo { get { return string.Format("{0}/{1}", _curFBCount, _criterion); } }

    private bool _isForSame;
    private int _criterion; // 만실 달성해야 하는 횟수
    private int _curFBCount; // 만실 된 횟수

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _paramSforDesc = _orgParam_success;
        // If the parameter is not an integer, TryParse leaves _criterion at 0, so the very first
        // check returns SUCCESS because 0 >= 0.
        Int32.TryParse(_orgParam_success, out _criterion);

        _curFBCount = 0;
        // FULLBOOKING_SAME needs the mountain and seaside inns full at the same moment; any other
        // condition type checks only the visitor's camp.
        _isForSame = _refQuest.ConditionType == QConditionType.FULLBOOKING_SAME;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        Int32.TryParse(saveInfo.paramForCheck, out _curFBCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Player : 캐릭터(CharacterInStage)
        if (refObjParam.GetType() != typeof(CharacterInStage)) { return QuestDoneType.NOT_YET; }

        CharacterInStage visitor = (CharacterInStage)refObjParam;

        // A full house adds one to the count for this check, whichever rule is selected.
        if (_isForSame ? IsNoVacancy_BothSide() : IsNoVacancy_OneSide(visitor))
        {
            // 만실인 상황 조건 체크.
            _curFBCount++;
        }

        // 조건을 넘었으면 해당 타입의 quest 성공.
        if (_curFBCount >= _criterion)
        {
            return QuestDoneType.SUCCESS;
        }

        // 아닐 경우 실패가 아니라 진행 중(미완으로 진행)
        return QuestDoneType.NOT_YET;
    }

    private bool IsNoVacancy_OneSide(CharacterInStage visitor)
    {
        // The visitor's camp must match the quest camp, unless the quest belongs to INN, where any
        // visitor counts; fullness is then tested on the visitor's camp.
        return ( visitor.Camp == _refQuest.Camp || _refQuest.Camp == CampType.INN )
               && InnManagerOnStage.Instance.IsNoVacancy_All(visitor.Camp);
    }

    private bool IsNoVacancy_BothSide()
    {
        // A vacancy in either camp ends the check early with false.
        if (!InnManagerOnStage.Instance.IsNoVacancy_All(CampType.MOUNTAIN)) { return false; }
        if (!InnManagerOnStage.Instance.IsNoVacancy_All(CampType.SEASIDE)) { return false; }

        return true;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // 해당 조건 모두 완료 실패
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            // NOT_YET here means the count never reached the target during the quest.
            return QuestDoneType.FAILED;
        }
        else
        {
            return curDoneType;
        }
    }
}
