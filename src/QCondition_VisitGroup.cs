/*
 * Marks a set of spawns as a group visit for the quest's camp. The quest succeeds once that many
 * marked characters enter the inn and fails if any of them dies or leaves. Init resolves each
 * success-parameter entry to a spawn, attaches the quest mark, reserves two move-skill effects on
 * it and records the spawn IDs. ParamForCheck writes the visitor count and those IDs, and
 * InitAtQuickLoad reads them back instead of creating the spawns again.
 */
using static GameDefine;

public class QCondition_VisitGroup : QuestCondition
{
    int _criterion;
    int _curVisitorNum;
    /// <summary>
    /// Effects reserved on every marked spawn when it appears.
    /// </summary>
    string[] _refMseName = new string[] { "mse_noSkill_group", "mse_noSkill_wantsToEnter_00" };

    string[] _checkSpawnIDs;
    /// <summary>
    /// Only characters carrying this support FX are treated as group members.
    /// </summary>
    string _checkSupFXName = "sup_UnitGroup";

    public override string ParamForCheck
    {
        get
        {
            // The save format is the count, the scope separator, then the spawn IDs joined by
            // commas; e.g. 1 visitor with IDs a and b gives "1", the separator, then "a,b".
            var result = string.Format("{0}{1}", _curVisitorNum, DIConstants.SeperatorForScope);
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

        int curTurn = CurTurnCount;

        var orgParams = _orgParam_success.Split(DIConstants.SeparatorChar);
        _checkSpawnIDs = new string[orgParams.Length];
        // The target equals the number of entries, so every group member must enter.
        _criterion = orgParams.Length;
        _curVisitorNum = 0;

        for (int i = 0; i < orgParams.Length; i++)
        {
            string spawnDataUName = SpawnManager.Instance
                .GetSpawnUNameBySpecEventSpawnRule(orgParams[i], _refQuest.Camp);
            var refData = AddQuestMarkOnCharSpawnData(spawnDataUName, curTurn, true, false);
            for (int j = 0; j < _refMseName.Length; j++)
            {
                refData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(_refMseName[j]));
            }
            _checkSpawnIDs[i] = refData.SpawnID;
        }
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        // Calls base.Init directly so no new spawn data is created on reload; the target is
        // rebuilt from the number of saved IDs.
        base.Init(refQuest);

        var splitInfo = saveInfo.paramForCheck.Split(DIConstants.SeperatorForScope);
        _curVisitorNum = int.Parse(splitInfo[0]);

        var splitSpawnIds = splitInfo[1].Split(DIConstants.SeparatorChar);
        _checkSpawnIDs = new string[splitSpawnIds.Length];
        for (int i = 0; i < splitSpawnIds.Length; i++)
        {
            _checkSpawnIDs[i] = splitSpawnIds[i];
        }

        _criterion = splitSpawnIds.Length;
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // Events that don't concern a tagged member of this camp return the quest's current state
        // unchanged.
        if (refObjParam.GetType() != typeof(CharacterInStage))
            return _refQuest.QDoneType;

        var curChar = (CharacterInStage)refObjParam;

        if (!(curChar.ActionController.SupFXsOnUnit?.Exists(x => x.UName == _checkSupFXName) ?? false))
            return _refQuest.QDoneType;

        if (curChar.Camp != _refQuest.Camp)
            return _refQuest.QDoneType;

        if (extraStrParam == "EnterInn")
        {
            _curVisitorNum++;
            UnityEngine.Debug.Log(string.Format("[Quest][VISIT_GROUP] AFTER {0}, {1:D2} | param({2} / event({3}))",
                curChar.CharName, _curVisitorNum, extraStrParam, _refQuest.SuccessEventName));
            // e.g. with target 3, the third entry makes the count 3, which is not below 3, so it
            // returns SUCCESS.
            return _criterion > _curVisitorNum ? QuestDoneType.NOT_YET : QuestDoneType.SUCCESS;
        }
        else if (extraStrParam == "Die" || extraStrParam == "GoAway")
            return QuestDoneType.FAILED;
        else
            return _refQuest.QDoneType;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // A pending state at judgement means not every member entered, so it fails.
        return curDoneType == QuestDoneType.NOT_YET ? QuestDoneType.FAILED : curDoneType;
    }
}
