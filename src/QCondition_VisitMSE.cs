/*
 * Counts visitors that carry any of a set of support FX names for the quest's camp, and judges
 * them against a visit target or a miss allowance. Init reads the FX names, the target and the
 * clear type from the success parameter; a target containing "CAP" is added to the camp's maximum
 * capacity. CheckQuestProgressState counts entries and misses by event name and returns an interim
 * state, and JudgeResult settles a still-pending one. ParamForCheck saves the visitor and missed
 * counts, and they are restored after Init on quick load.
 */
using System;

using static GameDefine;

public class QCondition_VisitMSE : QuestCondition
{
    enum VISIT_TYPE : int
    {
        /// <summary>
        /// DO_NOT_MISS fails on the first miss, MORE_VISIT only counts visits, and LESS_MISS
        /// tolerates misses up to the target.
        /// </summary>
        DO_NOT_MISS = 0,
        MORE_VISIT,
        LESS_MISS,
    }

    VISIT_TYPE _clearType;
    int _criterion;
    int _curVisitorNum;
    int _curMissedNum;

    string[] _checkSupFXNames;

    public override string ParamForCheck
    {
        get => string.Format("{0},{1}", _curVisitorNum, _curMissedNum);
    }

    public override string ParamSforDesc
    {
        get
        {
            // Quests whose name contains "t09s02" show, instead of a number, the localized name of
            // the character whose spawn in this camp has the mse_noSkill_wantSuite effect.
            if (_refQuest.UName.Contains("t09s02")) // MountainCountry Specific Hardcording...
            {
                CharacterSpawnData wantSuitSpawnData =
                    SpawnManager.Instance.AllCharSpawnData.Find(x => x.Camp == _refQuest.Camp &&
                    x.BeAddMSEbaseDataList.Exists(y => y.uName == "mse_noSkill_wantSuite"));

                return Localization.Get(TableDataManager.Instance.FindCharacterData(wantSuitSpawnData.UID).StrName, true);

            }
            return string.Format("{0}", _criterion);
        }
    }

    public override string RefProgressInfo
    {
        // The same quests show no progress counter.
        get => 
            _refQuest.UName.Contains("t09s02") ? null :
            string.Format("{0}/{1}", _curVisitorNum, _criterion);
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        var orgParams = _orgParam_success.Split(DIConstants.SeparatorChar);
        // The first parameter lists FX names joined by the "or" separator; carrying any one of
        // them qualifies a visitor.
        _checkSupFXNames = orgParams[0].Split(DIConstants.SeperatorForOr);

        if (orgParams[1].Contains("CAP"))
        {
            // e.g. "CAP2" in a MOUNTAIN quest whose camp capacity is 8 gives a target of 10; any
            // camp other than MOUNTAIN uses the SEASIDE stats.
            int refCampCurCap = _refQuest.Camp == CampType.MOUNTAIN ?
                InnManagerOnStage.Instance.CampStat_Mou.MaxCapacity_All :
                InnManagerOnStage.Instance.CampStat_Sea.MaxCapacity_All;

            int.TryParse(orgParams[1].Replace("CAP", ""), out var plusCriterion);
            _criterion = refCampCurCap + plusCriterion;
        }
        else
            int.TryParse(orgParams[1], out _criterion);

        Enum.TryParse(orgParams[2], out _clearType);

        _curVisitorNum = 0;
        _curMissedNum = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        var orgParams = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);
        int.TryParse(orgParams[0], out _curVisitorNum);
        int.TryParse(orgParams[1], out _curMissedNum);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        if (refObjParam.GetType() != typeof(CharacterInStage))
            return _refQuest.QDoneType;

        var curChar = (CharacterInStage)refObjParam;

        // An INN-camp quest accepts visitors from any camp; other quests accept only their own
        // camp.
        if (_refQuest.Camp != CampType.INN && _refQuest.Camp != curChar.Camp)
            return _refQuest.QDoneType;

        if (!(curChar.ActionController.SupFXsOnUnit?.Exists(x => Array.Exists(_checkSupFXNames, y => y == x.UName)) ?? false))
        {
            // For "goal_t05s04_2", a non-matching MOUNTAIN visitor on day 2 that enters the inn,
            // or arrives with no event name, fails the quest unless it is one of the two listed
            // characters.
            if (_refQuest.UName == "goal_t05s04_2")
            {
                if (!string.IsNullOrEmpty(extraStrParam) && extraStrParam != "EnterInn")
                    return _refQuest.QDoneType;

                if (curChar.Camp == CampType.MOUNTAIN && CurDayCount == 2 &&
                    curChar.UName != "chestnutU01_Chap" && curChar.UName != "chestnutR02_Chap")
                    return QuestDoneType.FAILED;

                return _refQuest.QDoneType;
            }
            else
            {
                return _refQuest.QDoneType;
            }
        }

        switch (extraStrParam)
        {
            case "EnterInn":
                _curVisitorNum++;
                break;

            case null:
                // A null event counts a visitor only if the character does not already carry this
                // quest's mark.
                if (!curChar.ActionController.MarkedQuestsUNames.Contains(_refQuest.UName))
                    _curVisitorNum++;
                break;

            case "Die":
            case "GoAway":
                // A miss ends DO_NOT_MISS at once; the other types just count it.
                if (_clearType == VISIT_TYPE.DO_NOT_MISS)
                    return QuestDoneType.FAILED;
                else
                    _curMissedNum++;
                break;

            default:
                return _refQuest.QDoneType;
        }

        switch (_clearType)
        {
            case VISIT_TYPE.DO_NOT_MISS:
            case VISIT_TYPE.MORE_VISIT:
                // e.g. LESS_MISS with target 2: a third miss makes 2 >= 3 false, so the result is
                // FAILED.
                return _criterion > _curVisitorNum ? QuestDoneType.NOT_YET : QuestDoneType.SUCCESS;
            case VISIT_TYPE.LESS_MISS:
                return _criterion >= _curMissedNum ? QuestDoneType.NOT_YET : QuestDoneType.FAILED;
        }

        return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        switch (_clearType)
        {
            case VISIT_TYPE.DO_NOT_MISS:
            case VISIT_TYPE.MORE_VISIT:
                // A pending state at the end fails the visit-based types and passes LESS_MISS,
                // whose allowance was never exceeded.
                return curDoneType != QuestDoneType.NOT_YET ? curDoneType : QuestDoneType.FAILED;
            case VISIT_TYPE.LESS_MISS:
                return curDoneType != QuestDoneType.NOT_YET ? curDoneType : QuestDoneType.SUCCESS;
        }
        return QuestDoneType.FAILED;
    }

    /// <summary>
    /// 특정 스킬 FX와 내부의 유효한 id가 일치하는지 확인하는 함수, 예방치 못한 반응을 방지하기 위해 추가했습니다.
    /// </summary>
    public bool IsRelatedSupFxName(string refValue)
    {
        // Matches exact strings against the names parsed in Init, so Init must have run first.
        return Array.Exists(_checkSupFXNames, x => x == refValue);
    }
}
