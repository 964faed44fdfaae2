/*
 * Adds two SEASIDE spawns, one that must enter the inn and one that must not, and tracks each
 * outcome as a three-state flag. Init creates both spawn entries with different attribute scores
 * and resets the flags. ParamForCheck saves the two IDs and flags together, and InitAtQuickLoad
 * parses them back without creating the spawns again. CheckQuestProgressState fails on the wrong
 * outcome for either spawn and succeeds once both are resolved correctly.
 */
using static GameDefine;

public class QCondition_VisitOrNot : QuestCondition
{
    string _visitID;
    string _notVisitID;

    // -1 : well not checked
    //  0 : check failed
    //  1 : check succed
    sbyte _visitResult;
    sbyte _notVisitResult;

    /// <summary>
    /// The save order is visit ID, not-visit ID, visit flag, then not-visit flag, matching the
    /// indices InitAtQuickLoad reads.
    /// </summary>
    public override string ParamForCheck => string.Format("{0}{1}{2}{3}{4}{5}{6}", _visitID, DIConstants.SeparatorChar, _notVisitID, DIConstants.SeparatorChar, _visitResult, DIConstants.SeparatorChar, _notVisitResult);

    public override string RefProgressInfo
    {
        get
        {
            // e.g. the visit spawn has entered and the other is still pending, which shows "O/-".
            var visit = _visitResult == -1 ? "-" : _visitResult == 0 ? "X" : _visitResult == 1 ? "O" : "";
            var not = _notVisitResult == -1 ? "-" : _notVisitResult == 0 ? "X" : _notVisitResult == 1 ? "O" : "";
            return visit + "/" + not;
        }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        var orgSpawnNames = _orgParam_success.Split(DIConstants.SeparatorChar);

        string visitSpawnName = orgSpawnNames[0];
        string notVisitSpawnName = orgSpawnNames[1];

        int curTurn = CurTurnCount;

        var refData1 = AddQuestMarkOnCharSpawnData(visitSpawnName, curTurn, CampType.SEASIDE);
        var refData2 = AddQuestMarkOnCharSpawnData(notVisitSpawnName, curTurn, CampType.SEASIDE);

        refData1.SetAttrScore(30);
        refData2.SetAttrScore(70);

        _visitID = refData1.SpawnID;
        _notVisitID = refData2.SpawnID;

        _visitResult = -1;
        _notVisitResult = -1;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        base.Init(refQuest);

        var splitInfo = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);

        _visitID = splitInfo[0];
        _notVisitID = splitInfo[1];
        _visitResult = sbyte.Parse(splitInfo[2]);
        _notVisitResult = sbyte.Parse(splitInfo[3]);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
            return QuestDoneType.NOT_YET;

        var curChar = (CharacterInStage)refObjParam;

        // Events for any other spawn are ignored.
        if (curChar.SpawnID != _visitID && curChar.SpawnID != _notVisitID)
            return QuestDoneType.NOT_YET;

        switch (extraStrParam)
        {
            case "EnterInn":
                // The visit spawn entering sets its flag; the other spawn entering fails the quest
                // at once.
                if (curChar.SpawnID == _visitID)
                    _visitResult = 1;
                else
                {
                    _notVisitResult = 0;
                    return QuestDoneType.FAILED;
                }
                break;
            case "Die":
            case "GoAway":
            case "GoPast":
                // Death, departure or passing by fails the quest for the visit spawn, and counts
                // as success for the other spawn.
                if (curChar.SpawnID == _visitID)
                {
                    _visitResult = 0;
                    return QuestDoneType.FAILED;
                }
                else
                    _notVisitResult = 1;
                break;
            default:
                break;
        }

        if (_visitResult == 1 && _notVisitResult == 1)
            return QuestDoneType.SUCCESS;

        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            // At the end, a pending state passes as long as the visit spawn entered, even if the
            // other spawn's flag is still -1.
            return _visitResult == 1 ? QuestDoneType.SUCCESS : QuestDoneType.FAILED;
        }
        else
            return curDoneType;
    }

}
