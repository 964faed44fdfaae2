/*
 * Counts progress checks in which a portal accident struck some camp this turn, and fails once
 * that count exceeds the allowed number from the success parameter. Quick load re-runs Init, then
 * restores the count from the saved number. If the quest is still NOT_YET at judgment, it
 * succeeds.
 */
using System;

public class QCondition_PortalAccident : QuestCondition
{
    private string _paramSforDesc = "";
    public override string ParamSforDesc { get { return _paramSforDesc; } }

    /// <summary>
    /// The progress text inserts the current count into a localized format string.
    /// </summary>
    public override string RefProgressInfo { get { return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT", true), _curPaCounts); } }
    public override string ParamForCheck { get { return string.Format("{0}", _curPaCounts); } }

    private int _criterion;

    private int _curPaCounts;

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _paramSforDesc = _orgParam_success;
        Int32.TryParse(_orgParam_success, out _criterion);
        _curPaCounts = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        Int32.TryParse(saveInfo.paramForCheck, out _curPaCounts);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Each check that sees a victim camp adds one, even if an earlier check in the same turn
        // already counted.
        if (InnManagerOnStage.Instance.VictimCampThisTurnByPortalAccident != CampType.NONE)
        {
            _curPaCounts++;

            // The comparison is strictly greater: with 2 allowed, the third counted accident
            // returns FAILED.
            if (_curPaCounts > _criterion)
            {
                return QuestDoneType.FAILED;
            }
            else
            {
                return QuestDoneType.NOT_YET;
            }
        }

        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        UnityEngine.Debug.Log($"[Quest] {_refQuest.L10N_Title} {_refQuest.QDoneType} ({curDoneType})- prev JudgeResult");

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
