/*
 * Counts progress checks whose extraStrParam names a target happening, and succeeds when the count
 * reaches a target; still NOT_YET at judgment means failure. For HPN_DO_BLACK the success
 * parameter is just the number, and the id to match is fixed. Other condition types read the
 * parameter as "id/number". Only the count is saved, and quick load re-runs Init before restoring
 * it.
 */
using System;

public class QCondition_UseHpn : QuestCondition
{
    private string _paramSforDesc = "";
    public override string ParamSforDesc { get { return _paramSforDesc; } }

    /// <summary>
    /// With a target of 1 no progress text is shown.
    /// </summary>
    public override string RefProgressInfo { get { return _criterion == 1 ? "" : string.Format("{0}/{1}", _curUsingNum, _criterion); } }
    public override string ParamForCheck { get { return string.Format("{0}", _curUsingNum); } }

    private int _criterion;
    private int _curUsingNum;
    private string _checkInfo;


    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        string[] _paramsInOrg = _orgParam_success.Split(DIConstants.SeperatorForSlash);
        if (_refQuest.ConditionType == QConditionType.HPN_DO_BLACK)
        {
            _checkInfo = "";
            // For this type the first slash-separated field is the target count; the id is matched
            // later against a fixed string.
            Int32.TryParse(_paramsInOrg[0], out _criterion);
        }
        else
        {
            _checkInfo = _paramsInOrg[0];
            // For other types the first field is the id to match and the second is the count, so
            // both fields are required.
            Int32.TryParse(_paramsInOrg[1], out _criterion);
        }

        _paramSforDesc = _criterion.ToString();
        _curUsingNum = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        Int32.TryParse(saveInfo.paramForCheck, out this._curUsingNum);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        bool isTargetHpn = false;

        if (_refQuest.ConditionType == QConditionType.HPN_DO_BLACK)
        {
            // A fixed id is matched here, and _checkInfo is ignored.
            isTargetHpn = extraStrParam == "hpn_reg_blackMarket";
        }
        else
        {
            isTargetHpn = extraStrParam == _checkInfo;
        }

        if (isTargetHpn)
        {
            _curUsingNum++;
        }

        // Example with a target of 2: the first matching check returns NOT_YET and the second
        // returns SUCCESS. A target that failed to parse is 0 and succeeds at once.
        if (this._curUsingNum >= this._criterion)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        UnityEngine.Debug.Log($"[Quest] {_refQuest.L10N_Title} {_refQuest.QDoneType} ({curDoneType})- prev JudgeResult");

        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.FAILED;
        }
        else
        {
            return curDoneType;
        }
    }
}
