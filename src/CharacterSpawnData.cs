/*
 * Assembles one character's per-spawn state from its table data: copied stats, a skin, and an
 * attribute score chosen by grade. Grade and free mode decide whether score and favor data come
 * from the character's CharacterRecordData or are rolled fresh. It also holds quests and support
 * effects reserved for CharacterCreator to attach at spawn. These reserved lists are flattened to
 * separator-joined strings for continue saves and rebuilt by the two continue methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSpawnData
{
    /// <summary>
    /// Three slots, filled only when a spawned record is copied.
    /// </summary>
    private sbyte[] _varUnitHpnType = new sbyte[3];
    private string[] _skinIds = new string[]
    {
        "01", "02", "03", "04"
    };
    private List<SkillEffectInfoForAdd> _beAddSkillEffectsList = new List<SkillEffectInfoForAdd>();
    private List<MoveSkillEffectData> _beAddMSEbaseDataList = new List<MoveSkillEffectData>();

    #region -Private Variables-
    private int _uid;
    private string _uName;
    private CampType _camp;
    private CharacterGrade _grade;
    private sbyte _speed;
    private sbyte _atk;
    private sbyte _hp;
    private string _spineName;
    private string _baseThumbName;
    private sbyte _attrScore;
    private short _doubtWeight;
    private sbyte _doubtSum;
    private sbyte _visitCount;
    private sbyte _favorScore;
    private sbyte _clearedUnitHpnStep;
    private string _skinNameForNormal;
    private string _facilNameToWant;
    private string _spawnID;
    private List<string> _beAddQuestNames;
    private bool _notCalculSpawnPath;
    #endregion

    #region -Public Getter-
    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    public CampType Camp { get { return _camp; } }
    public sbyte Atk { get { return _atk; } }
    public sbyte Hp { get { return _hp; } }
    public sbyte Speed { get { return _speed; } }
    public sbyte AttrScore { get { return _attrScore; } }
    public sbyte DoubtSum { get { return _doubtSum; } }
    public short DoubtWeight { get { return _doubtWeight; } }
    public string SpawnID { get { return _spawnID; } }
    public string SpineName { get { return _spineName; } }
    public string ThumbName
    {
        get
        {
            // With no normal skin, the base thumbnail is used as is. Otherwise the skin is
            // appended, e.g. base "icon" with skin "02" gives "icon_skin02".
            if (string.IsNullOrEmpty(_skinNameForNormal)) { return _baseThumbName; }

            return $"{_baseThumbName}_skin{_skinNameForNormal}";
        }
    }
    public CharacterGrade Grade { get { return _grade; } }
    public bool NotCalculSpawnPath { get { return _notCalculSpawnPath; } }
    public string SkinNameForNormal { get { return _skinNameForNormal; } }
    public string FacilNameToWant { get { return _facilNameToWant; } }
    public sbyte FavorScore { get { return _favorScore; } }
    public sbyte ClearedUnitHpnStep { get { return _clearedUnitHpnStep; } }
    public sbyte[] VarUnitHpnType { get { return _varUnitHpnType; } }
    public List<SkillEffectInfoForAdd> BeAddSkillEffectList { get { return _beAddSkillEffectsList; } }
    public List<MoveSkillEffectData> BeAddMSEbaseDataList { get { return _beAddMSEbaseDataList; } }
    public List<string> BeAddQuestNames { get { return _beAddQuestNames; } }
    #endregion

    #region -Constructor-
    public CharacterSpawnData(CharacterData baseData, bool isFreeMode)
    {
        Init(baseData, isFreeMode);
    }
    #endregion

    #region -Private Methods-
    /// <summary>
    /// Copies base stats, then picks extra setup by grade. NORMAL, and STORY with a non-zero
    /// skinID, get a skin and a fresh score. STORY with skinID 0 reads the record. UNIQUE and any
    /// other grade roll fresh in free mode and read the record otherwise.
    /// </summary>
    public void Init(CharacterData baseData, bool isFreeMode)
    {
        // 일시적으로 파라미터 없는 생성자를 쓰고 있는 경우를 막기 위함.
        if (baseData == null) { return; }

        _uid = baseData.uid;
        _uName = baseData.uName;
        _camp = baseData.camp;
        _grade = baseData.grade;
        _speed = baseData.speed;
        _atk = baseData.atk;
        _hp = baseData.hp;
        _spineName = baseData.spineName;
        _baseThumbName = baseData.thumbnail;
        // Created only here, so a null baseData leaves this list null; the ?. checks in IsPureData
        // cover that.
        _beAddQuestNames = new List<string>();

        switch (baseData.grade)
        {
            case CharacterGrade.NORMAL:
                ExtraInitForNormal(baseData);
                break;
            case CharacterGrade.STORY:
                if (baseData.skinID != 0)
                {
                    ExtraInitForNormal(baseData);
                }
                else
                {
                    ExtraInitWithRecordData(baseData);
                }
                break;
            case CharacterGrade.UNIQUE:
            default:
                if (isFreeMode)
                {
                    ExtraInitWithoutRecordData(baseData);
                } 
                else
                {
                    ExtraInitWithRecordData(baseData);
                }
                break;
        }
    }

    private void ExtraInitForNormal(CharacterData baseData)
    {
        // A non-zero skinID is formatted to two digits, e.g. 3 gives "03". With 0, the int
        // Random.Range excludes its upper bound, so the index drawn from _skinIds is 0 to 3.
        _skinNameForNormal = baseData.skinID != 0 ?
            $"{baseData.skinID:D2}" :
            _skinIds[UnityEngine.Random.Range(0, _skinIds.Length)];
        _attrScore = StandardAttrScoreWhenFirstSpawn(baseData.camp);
    }

    private void ExtraInitWithRecordData(CharacterData baseData)
    {
        // A missing record is logged as an error and treated as a first spawn. A record that was
        // never spawned is treated the same way.
        CharacterRecordData recordData = RecordDataManager.Instance.Characters.Find(x => x.UID == baseData.uid);
        if (recordData == null)
        {
            Debug.LogError("Need to Migrataion for New Adventurer");
            ExtraInitWithoutRecordData(baseData);
            return;
        }

        if (recordData.IsSpawned)
        {
            _attrScore = recordData.AttrScore;
            // Clamped to 30..70, e.g. a stored 75 becomes 70 and 20 becomes 30.
            _attrScore = (sbyte)Math.Max(30, Math.Min(70, (int)_attrScore));

            _visitCount = recordData.VisitCount;
            _favorScore = recordData.FavorScore;
            _doubtSum = recordData.DoubtValue;
            _doubtWeight = (sbyte)(_doubtWeight * 0.1f);

            _clearedUnitHpnStep = recordData.ClearedUnitHpnStep;
            // Copies element by element, so this object keeps its own array instead of sharing the
            // record's.
            for (int i = 0; i < _varUnitHpnType.Length; ++i)
            {
                _varUnitHpnType[i] = recordData.VarUnitHpnType[i];
            }
        }
        else
        {
            ExtraInitWithoutRecordData(baseData);
        }
    }

    private void ExtraInitWithoutRecordData(CharacterData baseData)
    {
        _attrScore = StandardAttrScoreWhenFirstSpawn(baseData.camp);
    }

    private sbyte StandardAttrScoreWhenFirstSpawn(CampType camp)
    {
        // The camp is not used. The int Random.Range excludes 61, so the score is 40 to 60.
        return (sbyte)UnityEngine.Random.Range(40, 61);
    }
    #endregion

    #region -Public Methods-
    /// <summary>
    /// Uses two-digit turn and count plus F for MOUNTAIN or S for any other camp, then the
    /// separator and uName. Turn 5, count 12, MOUNTAIN gives the prefix "05T12F".
    /// </summary>
    public string SetSpawnID(int turnInfo, int charCount)
    {
        string campSymbol = (Camp == CampType.MOUNTAIN) ? "F" : "S"; // 출신 국가, Symbol
        return SetSpawnID($"{turnInfo:D2}T{charCount:D2}{campSymbol}");
    }

    private string SetSpawnID(string prefix)
    {
        _spawnID = $"{prefix}{DIConstants.SeparatorForSpawnID}{_uName}";
        return _spawnID;
    }

    public void ForceToChangeSkinForNormal(string skinName)
    {
        _skinNameForNormal = skinName;
    }

    public int SetAttrScore(int value)
    {
        // Same clamp as record loading, and returns the stored value, e.g. 90 stores and returns
        // 70.
        _attrScore = (sbyte)Math.Max(30, Math.Min(70, value));
        return _attrScore;
    }

    // 방문/도망에 따른 보정
    public int SetAttrScore_VisitOrNot(bool visitOrNot)
    {
        if (visitOrNot)
        {
            // The upper bounds are excluded: a visit gives 50 to 60, otherwise 40 to 48.
            _attrScore = (sbyte)UnityEngine.Random.Range(50, 61);
        }
        else
        {
            _attrScore = (sbyte)UnityEngine.Random.Range(40, 49);
        }

        return _attrScore;
    }

    public void ReserveQuestMarkWhenSpawn(Quest refQuest)
    {
        // Quest names are kept unique; a repeat is logged and ignored.
        if (_beAddQuestNames.Contains(refQuest.UName))
        {
            Debug.Log($"Already Added in QuestList {this._uName} / {refQuest.UName}");
            return;
        }

        _beAddQuestNames.Add(refQuest.UName);
    }

    public void ReserveMSEDataWhenSpawn(MoveSkillEffectData refBaseData)
    {
        // Reserves only non-null SUP_UNIT data, each entry once; a rejected call only logs.
        if (refBaseData == null)
        {
            Debug.Log("Error - Not Exists MseData");
            return;
        }

        if (refBaseData.effectType != MSkillEffectType.SUP_UNIT)
        {
            Debug.Log("Error - Must SupportUnitstat");
            return;
        }

        if (_beAddMSEbaseDataList.Contains(refBaseData))
        {
            Debug.Log("Error - Alreade Reserved SameMSE");
            return;
        }

        _beAddMSEbaseDataList.Add(refBaseData);
    }

    public void RemoveMSEDataWhenSpawn(MoveSkillEffectData refBaseData)
    {
        if (refBaseData == null)
        {
            Debug.Log("Error - Not Exists MseData");
            return;
        }

        if (refBaseData.effectType != MSkillEffectType.SUP_UNIT)
        {
            Debug.Log("Error - Must SupportUnitstat");
            return;
        }

        // Absent data is ignored without a log.
        if (_beAddMSEbaseDataList.Contains(refBaseData) == false)
        {
            return;
        }

        _beAddMSEbaseDataList.Remove(refBaseData);
    }

    public void SetToDoNotCalcuateSpawnPath()
    {
        _notCalculSpawnPath = true;
    }

    /// <summary>
    /// Overlays saved state on what Init produced, and an empty saved skin keeps Init's skin. Saved
    /// effect names are split on the separator and looked up in the table. Any lookup that yields
    /// null is logged and dropped by ReserveMSEDataWhenSpawn.
    /// </summary>
    public void InitForContinue(SaveInfo_SpawnData baseSaveData)
    {
        if (string.IsNullOrEmpty(baseSaveData.SkinNameForNormal) == false)
        {
            _skinNameForNormal = baseSaveData.SkinNameForNormal;
        }

        _attrScore = baseSaveData.attrScore;
        _spawnID = baseSaveData.spawnID;
        _facilNameToWant = baseSaveData.facilNameToWant;
        _notCalculSpawnPath = baseSaveData.notCalculSpawnPath;

        if (string.IsNullOrEmpty(baseSaveData.beAddMSEbaseDataUNames) == false)
        {
            string[] characterNames = baseSaveData.beAddMSEbaseDataUNames.Split(DIConstants.SeparatorChar);
            for (int i = 0; i < characterNames.Length; ++i)
            {
                MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(characterNames[i]);
                ReserveMSEDataWhenSpawn(mseData);
            }
        }
    }

    /// <summary>
    /// A name missing from AllQuestItems is still kept when this turn's saved quest IDs list it;
    /// otherwise it is dropped. Duplicates are logged and not added twice.
    /// </summary>
    public void InitQuestMarksForContinue(SaveInfo_SpawnData baseSaveData, SaveInfo_QuestIdsPerTurn saveQuestIdsPerTern)
    {
        if (string.IsNullOrEmpty(baseSaveData.markedQuestsUNameOnMe) == false)
        {
            string[] questUNames = baseSaveData.markedQuestsUNameOnMe.Split(DIConstants.SeparatorChar);
            for (int i = 0; i < questUNames.Length; ++i)
            {
                if (QuestManager.Instance.AllQuestItems.Exists(x => x.UName == questUNames[i]) == false)
                {
                    Debug.Log($"Failed to Find Quest: {questUNames[i]} / but try to Remember in saveData");

                    // 쓰레기 처리를 위해서 Validation을 여타 Restore 처리들과는 다르게 바로 깐다. 완료되지 못하고 버려지는 것과 Validation 실패를 구별하지 않음.
                    if (Array.Exists(saveQuestIdsPerTern.questUNames, x => x == questUNames[i]) == false) { continue; }
                }

                if (_beAddQuestNames.Contains(questUNames[i]))
                {
                    Debug.Log($"Already Added in QuestList {this._uName} / {questUNames[i]}");
                }
                else
                {
                    _beAddQuestNames.Add(questUNames[i]);
                }
            }
        }
    }

    #region -ContinueSaveData-
    /// <summary>
    /// Joins reserved effect uNames with DIConstants.SeparatorChar; an empty list gives an empty
    /// string, which InitForContinue skips.
    /// </summary>
    public string GetMSEbaseDataUNamesForSavingContinueData
    {
        get
        {
            string mseStr = "";
            for (int i = 0; i < BeAddMSEbaseDataList.Count; ++i)
            {
                if (i > 0) { mseStr += DIConstants.SeparatorChar; }
                mseStr += BeAddMSEbaseDataList[i].uName;
            }
            return mseStr;
        }
    }

    /// <summary>
    /// Joins reserved quest names the same way, for InitQuestMarksForContinue to split.
    /// </summary>
    public string GetQuestUNamesForSavingContinueData
    {
        get
        {
            string questStr = "";
            for (int i = 0; i < BeAddQuestNames.Count; ++i)
            {
                if (i > 0) { questStr += DIConstants.SeparatorChar; }
                questStr += BeAddQuestNames[i];
            }
            return questStr;
        }
    }
    #endregion

    // 원하는 슈트를 구해줄 수 있는 캐릭터인지
    public bool IsPossibleToWantSuite
    {
        get
        {
            // Only RARE and UNIQUE qualify. A reserved effect with IsRelatedWannaBuyAE, or a table
            // flag isNotInPool, rules the character out.
            if (_grade != CharacterGrade.RARE && _grade != CharacterGrade.UNIQUE) { return false; }
            if (_beAddMSEbaseDataList?.Exists(x => x.IsRelatedWannaBuyAE) ?? false) { return false; }
            if (TableDataManager.Instance.FindCharacterData(_uid).isNotInPool) { return false; }
            return true;
        }
    }

    // 순수 필드 시작 스폰 캐릭터인가 (퀘스트 / 슈트 / 퀘스트 스킬은 이미 붙어있고 바로 시작하는 캐릭터는 제외)
    public bool IsPureData
    {
        get
        {
            // STORY or UNIQUE grade, any reserved effect or quest, or isNotInPool makes the data
            // not pure. Null lists count as empty.
            if (_grade == CharacterGrade.STORY) { return false; }

            if (_grade == CharacterGrade.UNIQUE) { return false; }

            if ((_beAddMSEbaseDataList?.Count ?? 0) != 0) { return false; }

            if ((_beAddQuestNames?.Count ?? 0) != 0) { return false; }

            if (TableDataManager.Instance.FindCharacterData(_uid).isNotInPool) { return false; }

            return true;
        }
    }

    // 주변 상황 고려시 들릴 의사가 있는가
    public bool WantToVisit
    {
        get
        {
            // The threshold comes from the free-mode tile map in free mode and from the stage tile
            // map otherwise. Below it, the character still enters if any reserved effect's support
            // type passes IsRelatedWantToEnterForUnit. For example, basis 50 with score 48 falls
            // to that check.
            int basisScore = (StageView.Instance.IsFreeMode) ?
                FM_StageManager.Instance.fmTileMap.BasisScoreToEnter :
                StageManager.Instance.tileMap.BasisScoreToEnter;

            if (_attrScore >= basisScore)
            {
                return true;
            }

            foreach (var mseItem in _beAddMSEbaseDataList)
            {
                var suppEffect = TableDataManager.Instance.FindSupportEffectData(mseItem.supFxName);
                if (suppEffect != null && CommonMethods.IsRelatedWantToEnterForUnit((int)suppEffect.supportType))
                {
                    return true;
                }
            }

            return false;
        }
    }
    #endregion
}
