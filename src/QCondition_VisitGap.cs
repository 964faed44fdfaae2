/*
 * Keeps a running difference between visitors from the SEASIDE and MOUNTAIN camps. At judgement it
 * succeeds only if the absolute gap is within the target from the success parameter.
 * CheckQuestProgressState never decides the quest early; it only moves the counter, which
 * ParamForCheck saves and InitAtQuickLoad restores after Init zeroes it.
 */
using System;
using static GameDefine;

public class QCondition_VisitGap : QuestCondition
{
    int _criterion;
    int _curGapCount;

    string _paramSforDesc = "";
    public override string ParamSforDesc { get => _paramSforDesc; }

    public override string RefProgressInfo
    {
        get
        {
            // A positive gap means more SEASIDE visitors and puts the surplus beside EMBLEM_S; a
            // negative gap puts it beside EMBLEM_M.
            var gapNumStr = string.Format("{0}", Math.Abs(_curGapCount));

            if (_curGapCount > 0)
                return "[EMBLEM_S](+" + gapNumStr + ") > [EMBLEM_M]";
            else if (_curGapCount < 0)
                return "[EMBLEM_S] < [EMBLEM_M](+" + gapNumStr + ")";
            else
                return "[EMBLEM_S] = [EMBLEM_M]";
        }
    }

    public override string ParamForCheck { get => string.Format("{0}", _curGapCount); }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _paramSforDesc = _orgParam_success;

        int.TryParse(_orgParam_success, out _criterion);

        _curGapCount = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        int.TryParse(saveInfo.paramForCheck, out _curGapCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
            return QuestDoneType.NOT_YET;

        var curChar = (CharacterInStage)refObjParam;

        // Characters with the WANNA_BUY_AE stay type are not counted on either side.
        if (curChar.NoStayType == NoStayType.WANNA_BUY_AE)
            return QuestDoneType.NOT_YET;

        if (curChar.Camp == CampType.SEASIDE)
            _curGapCount++;
        else if(curChar.Camp == CampType.MOUNTAIN)
            _curGapCount--;
        else
            return QuestDoneType.NOT_YET;

        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // e.g. target 2 with a gap of -3 gives an absolute gap of 3, which exceeds 2, so the
        // result is FAILED; a gap of 2 still succeeds.
        return _criterion >= Math.Abs(_curGapCount) ? QuestDoneType.SUCCESS : QuestDoneType.FAILED;
    }
}
