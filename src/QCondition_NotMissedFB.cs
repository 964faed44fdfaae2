/*
 * Counts guests reported with "GoAway", splitting them by whether they stood on the Enter tile or
 * elsewhere, as selected by the type in the success parameter "TYPE/number". A positive number
 * makes reaching that many misses a failure; a negative one makes reaching its absolute value a
 * success. Only the miss count is saved, and quick load re-runs Init before restoring it. A quest
 * still NOT_YET at judgment succeeds in either mode.
 */
using System;

public class QCondition_NotMissedFB : QuestCondition
{
    private string _paramSforDesc = "";
    public override string ParamSforDesc { get { return _paramSforDesc; } }
    public override string ParamForCheck { get { return string.Format("{0}", _curMissedNum); } }
    /// <summary>
    /// With a target of 1 no progress text is shown.
    /// </summary>
    public override string RefProgressInfo { get { return _criterion == 1 ? "" : string.Format("{0}/{1}", _curMissedNum, _criterion); } }


    private bool _needsChkRejectInn;
    private bool _needsChkNotEnter;
    private int _criterion;
    private enum NotMissedType
    {
        REJECT_INN,
        NOT_ENTER,
        BOTH
    }
    private int _curMissedNum;
    private bool _failedByMissedMore;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        // 초기화 시 호출되는 해당 조건에 필요한 데이터처리 : 필요파라미터(해당조건에 달성해야 하는 수), 출력 strSforDesc 셋팅, 각 세션에서 체크용 카운팅 초기화

        string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeperatorForSlash);

        // An unrecognised type name logs a message and falls back to REJECT_INN.
        if (!Enum.TryParse(paramsInOrg[0], out NotMissedType refType))
        {
            UnityEngine.Debug.Log($"Not Valid Parameter for {refQuest.ConditionType}");
            refType = NotMissedType.REJECT_INN;
        }
        switch (refType)
        {
            case NotMissedType.REJECT_INN:
                _needsChkRejectInn = true;
                _needsChkNotEnter = false;
                break;
            case NotMissedType.NOT_ENTER:
                _needsChkRejectInn = false;
                _needsChkNotEnter = true;
                break;
            case NotMissedType.BOTH:
                _needsChkRejectInn = true;
                _needsChkNotEnter = true;
                break;
            default:
                _needsChkNotEnter = false;
                _needsChkRejectInn = false;
                break;
        }

        // Example: "NOT_ENTER/3" fails on the third counted miss, while "NOT_ENTER/-3" succeeds on
        // the third.
        Int32.TryParse(paramsInOrg[1], out _criterion); // X개 이상 던져준 경우, 그 안에 들어오지 않는 손님은 받아들일 수 없다는 규칙임. -를 해야 X 이상 오지 않았을 때 실패 처리가 가능함.
        if (_criterion == 0)
        {
            UnityEngine.Debug.LogWarning("1 이상 혹은 1 이하로 세팅해야 함");
        }

        // A zero target selects the success mode with a target of 0, so the first check already
        // returns SUCCESS.
        _failedByMissedMore = _criterion > 0;

        _criterion = _criterion > 0 ? _criterion : -1 * _criterion;
        // Only the absolute value is kept, and the sign now lives in _failedByMissedMore.
        _paramSforDesc = _criterion.ToString(); // 표시용 목표치는 절대값으로.


        _curMissedNum = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        int.TryParse(saveInfo.paramForCheck, out this._curMissedNum);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // refObjParam must be a CharacterInStage, because the direct cast throws on any other
        // type.
        CharacterInStage characterInStage = (CharacterInStage)refObjParam;
        // Any other event only re-evaluates the existing count without changing it.
        if (extraStrParam == "GoAway")
        {
            // Leaving from the Enter tile counts under REJECT_INN; leaving from any other tile
            // counts under NOT_ENTER; BOTH counts either case.
            if (characterInStage.CurTileType == TileType.Enter)
            {
                if (_needsChkRejectInn)
                {
                    this._curMissedNum++;
                }
            }
            else
            {
                if (_needsChkNotEnter)
                {
                    this._curMissedNum++;
                }
            }
        }

        if (_failedByMissedMore)
        {
            // Example with a positive target of 3: counts 0 to 2 return NOT_YET, and 3 or more
            // return FAILED.
            if (this._curMissedNum < _criterion)
            {
                return QuestDoneType.NOT_YET;
            }
            else
            {
                return QuestDoneType.FAILED;
            }
        }
        else
        {
            if (this._curMissedNum < _criterion)
            {
                return QuestDoneType.NOT_YET;
            }
            else
            {
                return QuestDoneType.SUCCESS;
            }
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            // Never reaching the target means success in both modes; a count that reached the
            // target has already returned SUCCESS or FAILED.
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return curDoneType;
        }
    }
}
