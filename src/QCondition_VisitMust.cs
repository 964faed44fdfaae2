/*
 * Requires specific characters to reach the inn. It succeeds when all of them have entered, fails
 * on any death or departure, and can also fail when a battle starts. Init parses four parameters
 * and marks each target, either on the character already on the field or on spawn data it adds,
 * and reserves the listed move-skill effects on new spawns. ParamForCheck saves the spawn IDs and
 * the remaining count; InitAtQuickLoad restores them and rereads only the no-battle flag.
 */
using static GameDefine;

public class QCondition_VisitMust : QuestCondition
{
    string[] _checkSpawnIDs;
    int _checkRemainCount;
    bool _isNoBattle;
    bool _needsSearchAllTurn;

    /// <summary>
    /// True only during the base.Init call in InitAtQuickLoad; Init reads it to use turn 1 as the
    /// spawn turn.
    /// </summary>
    bool _checkBeforeQuickLoad;

    public override string ParamForCheck
    {
        get
        {
            var result = string.Format("{0}{1}", _checkRemainCount, DIConstants.SeperatorForScope);
            for (int i = 0; i < _checkSpawnIDs.Length; i++)
            {
                if (i == 0)
                    result += _checkSpawnIDs[i];
                else
                    result += "," + _checkSpawnIDs[i];
            }
            return result;
        }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        var orgParams = _orgParam_success.Split(DIConstants.SeparatorChar);

        // The four parameters are target names, effect names (both slash-separated), the no-battle
        // flag and the search-all-turn flag; any other count logs and leaves the fields unset.
        if (orgParams.Length != 4)
        {
            UnityEngine.Debug.Log("Not Valid QuestData - " + _refQuest.UName);
            return;
        }

        var targetUnitUNames = orgParams[0].Split(DIConstants.SeperatorForSlash);
        var refMseNames = orgParams[1].Split(DIConstants.SeperatorForSlash);

        _isNoBattle = int.Parse(orgParams[2]) == 1;
        _needsSearchAllTurn = int.Parse(orgParams[3]) == 1;

        _checkSpawnIDs = new string[targetUnitUNames.Length];
        _checkRemainCount = targetUnitUNames.Length;

        int curTurnForSpawn = _checkBeforeQuickLoad ? 1 : CurTurnCount;

        for (int unitIndex = 0; unitIndex < targetUnitUNames?.Length; unitIndex++)
        {
            // A target counts as already present only if it is on the field with a grade above
            // NONE; the mark then goes on that character instead of on new spawn data.
            if (CharacterManager.Instance.CurCharactersOnField
                .Exists(x => x.UName == targetUnitUNames[unitIndex] && x.Grade > CharacterGrade.NONE))
            {
                var curChar = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == targetUnitUNames[unitIndex]);

                if (curChar != null)
                {
                    curChar.ActionController.AddMarkedQuest(_refQuest);
                    _checkSpawnIDs[unitIndex] = curChar.SpawnID;
                }
                else
                    UnityEngine.Debug.Log("Failed to find character - " + targetUnitUNames[unitIndex]);
            }
            else
            {
                // Otherwise spawn data is added, passing the inverse of the search-all-turn flag;
                // empty effect names are skipped.
                var refData = AddQuestMarkOnCharSpawnData(targetUnitUNames[unitIndex], curTurnForSpawn, !_needsSearchAllTurn, true);

                for (int refIdx = 0; refIdx < refMseNames?.Length; refIdx++)
                {
                    if (!string.IsNullOrEmpty(refMseNames[refIdx]))
                        refData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(refMseNames[refIdx]));
                }
                _checkSpawnIDs[unitIndex] = refData.SpawnID;
            }
        }
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        _checkBeforeQuickLoad = true;

        base.Init(refQuest);

        _checkBeforeQuickLoad = false;

        var splitInfo = saveInfo.paramForCheck.Split(DIConstants.SeperatorForScope);
        _checkRemainCount = int.Parse(splitInfo[0]);

        var splitSpawnIds = splitInfo[1].Split(DIConstants.SeparatorChar);
        _checkSpawnIDs = new string[splitSpawnIds.Length];
        for (int i = 0; i < splitSpawnIds.Length; i++)
        {
            _checkSpawnIDs[i] = splitSpawnIds[i];
        }

        var orgParams = _orgParam_success.Split(DIConstants.SeparatorChar);
        // Only the no-battle flag is reread from the parameter; fewer than three entries leave it
        // false.
        _isNoBattle = orgParams.Length > 2 ? orgParams[2] == "1" : false;
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
            return QuestDoneType.NOT_YET;

        var curChar = (CharacterInStage)refObjParam;

        switch (extraStrParam)
        {
            case "EnterInn":
                // Counts down from the number of targets; e.g. with two targets, the second entry
                // reaches 0 and returns SUCCESS.
                _checkRemainCount--;
                if (_checkRemainCount == 0)
                    return QuestDoneType.SUCCESS;
                else
                    return QuestDoneType.NOT_YET;
            case "Die":
                return QuestDoneType.FAILED;
            case "GoAway":
                return QuestDoneType.FAILED;
            case "BattleReady":
                UnityEngine.Debug.Log(string.Format("BattleReady - {0}", _isNoBattle));
                // With the no-battle flag set, a BattleReady event fails the quest; otherwise it
                // stays pending.
                return _isNoBattle ? QuestDoneType.FAILED : QuestDoneType.NOT_YET;
            default:
                return QuestDoneType.NOT_YET;
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // A pending state at judgement means some target never entered, so it fails.
        return curDoneType == QuestDoneType.NOT_YET ? QuestDoneType.FAILED : curDoneType;
    }
}
