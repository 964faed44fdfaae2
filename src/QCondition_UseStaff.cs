/*
 * Tracks how many of a staff member's points are spent, and compares that count with a target read
 * from the success parameter. A condition either requires reaching the target or forbids going
 * past it. Init parses the parameter and clamps the target to the staff's MaxAP.
 * CheckQuestProgressState adds the amounts reported by matching worker events and returns an
 * interim state, and JudgeResult turns a still-pending state at quest end into the final outcome.
 * InitAtQuickLoad reruns Init and then restores the running count that ParamForCheck saved.
 */
using System;
using static GameDefine;

public class QCondition_UseStaff : QuestCondition
{
    enum USE_TYPE : int
    {
        MORE_USE = 0,
        LESS_USE,
        MORE_REMAIN,
        LESS_REMAIN,
    }

    /// <summary>
    /// Only MORE_USE and LESS_USE get progress text, clamping and a verdict; any other value falls
    /// to the default branches.
    /// </summary>
    USE_TYPE _clearType;
    int _criterion;
    int _curCount;
    int _checkInfo;

    string _paramSforDesc = "";
    public override string ParamSforDesc { get => _paramSforDesc; }

    public override string RefProgressInfo
    {
        get
        {
            switch (_clearType)
            {
                case USE_TYPE.MORE_USE:
                    return string.Format("{0}/{1}", _curCount, _criterion);
                case USE_TYPE.LESS_USE:
                    // A zero target, or a target already reached, shows no text; e.g. target 5
                    // with 3 used formats 2 into the localized remaining-count string.
                    if (_criterion == 0 || _criterion - _curCount <= 0)
                        return "";
                    else
                        return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_REMAINCOUNT", true), _criterion - _curCount);
                default:
                    return "";
            }
        }
    }

    public override string ParamForCheck { get => string.Format("{0}", _curCount); }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        // The parameter layout is worker type, then target, then clear-type name, split on the
        // slash separator; a failed parse leaves that field at its default.
        var stringParams = _orgParam_success.Split(DIConstants.SeperatorForSlash);
        int.TryParse(stringParams[0], out _checkInfo);
        int.TryParse(stringParams[1], out _criterion);
        Enum.TryParse(stringParams[2], out _clearType);

        // Clamping applies only to a single concrete worker type, because NONE and ALL don't name
        // one staff member to look up.
        if (_checkInfo != (int)WorkerType.NONE && _checkInfo != (int)WorkerType.ALL)
        {
            int staffStatApVal;
            switch (_clearType)
            {
                case USE_TYPE.MORE_USE:
                    staffStatApVal = WorkerManager.Instance.FindStaff((WorkerType)_checkInfo).MaxAP;
                    // A MORE_USE target above MaxAP is lowered so it stays reachable; e.g. target
                    // 12 with MaxAP 10 becomes 10.
                    _criterion = _criterion > staffStatApVal ? staffStatApVal : _criterion;
                    break;
                case USE_TYPE.LESS_USE:
                    staffStatApVal = WorkerManager.Instance.FindStaff((WorkerType)_checkInfo).MaxAP;
                    // A LESS_USE target must stay strictly below MaxAP, so 10 with MaxAP 10
                    // becomes 9.
                    _criterion = _criterion >= staffStatApVal ? staffStatApVal - 1 : _criterion;
                    break;
            }
        }

        // The description uses the clamped value, so this must come after the clamping step.
        _paramSforDesc = _criterion.ToString();

        _curCount = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        
        // The count is restored after Init because Init resets it to zero.
        int.TryParse(saveInfo.paramForCheck, out _curCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam == null)
            return QuestDoneType.NOT_YET;


        // Only WorkerType payloads change the count; the amount comes from extraStrParam, and a
        // non-numeric value adds zero.
        if (refObjParam.GetType() == typeof(WorkerType))
        {
            var curWorkerType = (WorkerType)refObjParam;
            int.TryParse(extraStrParam, out int checkWorkerType);

            // When the tracked type is ALL, any worker type above NONE counts.
            if (_checkInfo == (int)WorkerType.ALL
                && (int)curWorkerType > (int)WorkerType.NONE)
            {
                _curCount += checkWorkerType;
            }
            else if (_checkInfo == (int)curWorkerType)
            {
                _curCount += checkWorkerType;
            }
        }

        switch (_clearType)
        {
            case USE_TYPE.MORE_USE:
                // MORE_USE succeeds once the count reaches the target; LESS_USE fails as soon as
                // the count exceeds it and otherwise stays pending.
                return _curCount < _criterion ? QuestDoneType.NOT_YET : QuestDoneType.SUCCESS;
            case USE_TYPE.LESS_USE:
                return _curCount > _criterion ? QuestDoneType.FAILED : QuestDoneType.NOT_YET;
            default:
                return QuestDoneType.NOT_YET;
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        UnityEngine.Debug.Log(string.Format("[Quest] {0} {1} ({2})- prev JudgeResult",
            _refQuest.L10N_Title, _refQuest.QDoneType, curDoneType));

        switch (_clearType)
        {
            case USE_TYPE.MORE_USE:
                // A pending MORE_USE at judgement means the target was never reached, so it fails;
                // a pending LESS_USE means the limit held, so it succeeds.
                return curDoneType != QuestDoneType.NOT_YET ? curDoneType : QuestDoneType.FAILED;
            case USE_TYPE.LESS_USE:
                return curDoneType != QuestDoneType.NOT_YET ? curDoneType : QuestDoneType.SUCCESS;
            default:
                return QuestDoneType.FAILED;
        }
    }
}
