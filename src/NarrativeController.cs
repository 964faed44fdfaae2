/*
 * Tracks which story steps a character has unlocked and picks the happening it can trigger next.
 * Init builds a 3x2 grid: column 0 comes from the favor score against per-grade thresholds, and
 * column 1 from cleared happening steps. It then builds a per-step table of facility subtype and
 * happening name, and picks the current step and happening from the cleared step and favor.
 * Callers query the grid, check whether a happening is drawable and which facility it wants,
 * register it, and report clears. UpdateFavorConditions recomputes the favor column and may
 * promote the offered happening. Init must run before the rest, which read the character and grid
 * it sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class NarrativeController
{
    private CharacterInStage _character;
    private string _unitHpnListKey;

    private string _strPersonality1;
    private string _strPersonality2;
    private string _strPersonality3;

    private Dictionary<int, string> _hpnDictByStep;
    
    /// <summary>
    /// Rows are steps 1-3. Column 0 holds the facility subtype name as a string, and column 1 holds
    /// that step's main happening name. Stays null when the character has no happening list.
    /// </summary>
    private string[,] _mainHpnInfoByStep;
    /// <summary>
    /// Name of the happening currently offered, either a step's main happening or one of the
    /// lv*_hpnVarA variants.
    /// </summary>
    private string _curDrawbleHpnName;
    private string _curFacilityIDHpn;
    /// <summary>
    /// Step (1-3) of the current happening; it indexes _mainHpnInfoByStep as _curHpnStep - 1.
    /// </summary>
    private sbyte _curHpnStep;

    /// <summary>
    /// Rows are story steps 1-3 (index step - 1). Column 0 is set from favor score and column 1
    /// from cleared happenings; a story is unlocked only when both are true.
    /// </summary>
    private bool[,] _canUnlockStory;
    /// <summary>
    /// Row 0 holds the thresholds for UNIQUE grade and row 1 for every other grade; columns run
    /// from the low threshold to the high one.
    /// </summary>
    private sbyte[,] UnlockInfos_FavorScore_Story => DIConstants.UnlockInfos_FavorScore_Story;

    // 0: NORMAL, 1: LIKE, 2: LOVE
    public sbyte LimitedFavorScore(int intRank)
    {
        // Clamps the rank into the table's column range, so -1 reads column 0 and an oversized
        // rank reads the last column. The threshold is then taken from the character's grade row.
        int refRank;

        if (intRank < 0)
        {
            refRank = 0;
        }
        else if (intRank >= UnlockInfos_FavorScore_Story.GetLength(1))
        {
            refRank = UnlockInfos_FavorScore_Story.GetLength(1) - 1;
        }
        else
        {
            refRank = intRank;
        }

        if (_character.Grade == CharacterGrade.UNIQUE)
        {
            return UnlockInfos_FavorScore_Story[0, refRank];
        }
        else
        {
            return UnlockInfos_FavorScore_Story[1, refRank];
        }
    }


    #region Initialize
    /// <summary>
    /// Logs an error and returns on a null character, leaving every field unset. Unlock state is
    /// built before the happening infos because SetCurHpnStepInfos reads the favor column of
    /// _canUnlockStory.
    /// </summary>
    public void Init(CharacterInStage character)
    {
        if (character == null)
        {
            Debug.LogError("Narrative Controller Failed initialize - Character is null");

            return;
        }
        _character = character;

        CharacterData baseUnitData = TableDataManager.Instance.FindCharacterData(_character.UName);

        InitUnlockStateForStory(baseUnitData);

        InitUnitHpnInfos(baseUnitData);
    }

    private void InitUnlockStateForStory(CharacterData baseUnitData)
    {
        // 열 1 - 0: baseLV, 1: 소설_LV1, 2: 소설_LV2
        // 열 2 - 0: FavorScore, 1: 해프닝
        _canUnlockStory = new bool[3, 2];

        SetUnlockStoryConditionsByFavorScore();

        int initRefHpnUnlockLVBy;

        // A free-mode stage view unlocks the whole happening column for every grade. Otherwise a
        // UNIQUE character unlocks rows below ClearedUnitHpnStep, and other grades unlock all
        // three. For example, cleared step 2 unlocks rows 0 and 1.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            if (StageView.Instance.IsFreeMode)
            {
                // 초기에 overflow exception 발생하여 길이값 리터럴 -> 함수로 호출
                initRefHpnUnlockLVBy = _canUnlockStory.GetLength(0);
            }
            else
            {
                initRefHpnUnlockLVBy = (_character.Grade == CharacterGrade.UNIQUE)
                    ? _character.ClearedUnitHpnStep
                    : _canUnlockStory.GetLength(0);   // => rare는 처음부터 잠금해제
            }
        }
        else
        {
            initRefHpnUnlockLVBy = (_character.Grade == CharacterGrade.UNIQUE)
                ? _character.ClearedUnitHpnStep
                : _canUnlockStory.GetLength(0);   // => rare는 처음부터 잠금해제
        }

        SetUnlockStoryConditionsByHpn(initRefHpnUnlockLVBy);
    }

    private void SetUnlockStoryConditionsByFavorScore()
    {
        // Chooses the grade row of the threshold table: 0 for UNIQUE, 1 for anything else.
        int judgeTargetGrade = _character.Grade == CharacterGrade.UNIQUE ? 0 : 1;
        sbyte lowLVScore = UnlockInfos_FavorScore_Story[judgeTargetGrade, 0];
        sbyte midLVScore = UnlockInfos_FavorScore_Story[judgeTargetGrade, 1];
        sbyte highLVScore = UnlockInfos_FavorScore_Story[judgeTargetGrade, 2];

        // Counts how many story rows the score unlocks: 0 at score 0, then 1, 2 or 3 once it
        // reaches the low, mid or high threshold. A score matching no branch keeps 0. For example,
        // a score between mid and high gives 2, setting rows 0 and 1 of the favor column.
        int refFavorCond = 0;
        sbyte curChrFavorScore = _character.FavorScore;

        if (curChrFavorScore == 0)
        {
            refFavorCond = 0;
        }
        else if (curChrFavorScore >= lowLVScore && curChrFavorScore < midLVScore)
        {
            refFavorCond = 1;
        }
        else if (curChrFavorScore >= midLVScore && curChrFavorScore < highLVScore)
        {
            refFavorCond = 2;
        }
        else if (curChrFavorScore >= highLVScore)
        {
            refFavorCond = 3;
        }

        SetUnlockStoryConditions(refFavorCond, true);
    }

    private void SetUnlockStoryConditionsByHpn(int refUnlockLV)
    {
        SetUnlockStoryConditions(refUnlockLV, false);
    }

    private void SetUnlockStoryConditions(int canUnlockLV, bool isByFavorScore)
    {
        // Column 0 is for favor and column 1 for happenings. Row i becomes true when i <
        // canUnlockLV, so canUnlockLV 2 sets rows 0 and 1 and clears row 2.
        int judgeTargetIdx = isByFavorScore ? 0 : 1;
        for (int i = 0; i < _canUnlockStory.GetLength(0); i++)
        {
            // Row 0 of the happening column is always unlocked, so the first story depends on
            // favor alone.
            if (!isByFavorScore && i == 0)
            {
                _canUnlockStory[i, judgeTargetIdx] = true;

                continue;
            }
            
            _canUnlockStory[i, judgeTargetIdx] = ((i < canUnlockLV) ? true : false);
        }
    }

    private void InitUnitHpnInfos(CharacterData baseUnitData)
    {
        // Returns early without a list key or table row, leaving _mainHpnInfoByStep and the
        // current happening null. Most members that read the table check for null and then report
        // no happening.
        string refHpnListKey = baseUnitData.unitHpnListKey;
        if (string.IsNullOrEmpty(refHpnListKey))
        {
            return;
        }

        UnitHpnListData refHpnListData = TableDataManager.Instance.FindUnitHpnListData(refHpnListKey);
        if(refHpnListData == null)
        {
            return;
        }

        // # [개별 소설분기 변수 세팅] 애초부터 가질 타일정보 불러오기
        _mainHpnInfoByStep = new string[,]
        {
            { refHpnListData.lv1_tileSubType.ToString(), refHpnListData.lv1_hpn},
            { refHpnListData.lv2_tileSubType.ToString(), refHpnListData.lv2_hpn},
            { refHpnListData.lv3_tileSubType.ToString(), refHpnListData.lv3_hpn}
        };

        // # [개별 소설분기 변수 세팅] 해당하는 타일이 일치하지 않는지 확인하여 해프닝 타겟팅
        SetCurHpnStepInfos(refHpnListData);
    }

    private void SetCurHpnStepInfos(UnitHpnListData refHpnListData)
    {
        // Cleared first so that a step with no name or no matching facility leaves
        // HasPossibleUnitHpn false.
        _curDrawbleHpnName = null;
        _curFacilityIDHpn = null;

        int curRestoredStory = _character.ClearedUnitHpnStep;
        bool hasEnoughScoreToProceed = false;
        
        // At step 0 or below, or above 2, there is no next step whose favor needs checking, so the
        // flag is set true. At 1 or 2 it asks whether favor unlocks the following step.
        if (curRestoredStory <= 0)
        {
            hasEnoughScoreToProceed = true;
        }
        else if (curRestoredStory > 2)
        {
            hasEnoughScoreToProceed = true;
        }
        else
        {
            hasEnoughScoreToProceed = HasEnoughFavorForUnlockStory(curRestoredStory + 1);
        }

        // With enough favor, the cleared step moves to the next step's main happening; otherwise
        // it offers the current step's variant A. For example, cleared 1 with favor for step 2
        // gives lv2_hpn at step 2, and without it lv1_hpnVarA at step 1. Cleared 3 always offers
        // lv3_hpnVarA, and any other value offers lv1_hpn.
        switch (curRestoredStory)
        {
            case 1:
                {
                    if (hasEnoughScoreToProceed == false)
                    {
                        _curDrawbleHpnName = refHpnListData.lv1_hpnVarA;
                        _curHpnStep = 1;
                    }
                    else
                    {
                        _curDrawbleHpnName = refHpnListData.lv2_hpn;
                        _curHpnStep = 2;
                    }    
                }
                break;
            case 2:
                {
                    if (hasEnoughScoreToProceed == false)
                    {
                        _curDrawbleHpnName = refHpnListData.lv2_hpnVarA;
                        _curHpnStep = 2;
                    }
                    else
                    {
                        _curDrawbleHpnName = refHpnListData.lv3_hpn;
                        _curHpnStep = 3;
                    }
                }
                break;
            case 3:
                {
                    _curDrawbleHpnName = refHpnListData.lv3_hpnVarA;
                    _curHpnStep = 3;
                }
                break;
            default:
                _curDrawbleHpnName = refHpnListData.lv1_hpn;
                _curHpnStep = 1;
                break;
        }

        // Must follow the step assignment, since the lookup reads that step's facility subtype.
        _curFacilityIDHpn = FindPossibleFacilityBuildIDWithHpn;
    }
    #endregion
    
    #region # [외부호출: 개별 소설분기 연출] 호감도 조건 여부
    public bool HasUnlockedStory(int targetStep)
    {
        // True only when both the favor column and the happening column of that step's row are
        // true.
        return HasEnoughFavorForUnlockStory(targetStep) && HasClearedHpnForUnlockStory(targetStep);
    }

    public bool HasEnoughFavorForUnlockStory(int targetStep)
    {
        // Out-of-range steps are clamped to 1..3 with a log rather than rejected, so step 5 reads
        // row 2.
        if (targetStep < 1)
        {
            Debug.Log($"Not Valid TargetStep - {targetStep} -> 1");
            targetStep = 1;
        }
        else if (targetStep > 3)
        {
            Debug.Log($"Not Valid TargetStep - {targetStep} -> 3");
            targetStep = 3;
        }

        return _canUnlockStory[targetStep - 1, 0];
    }

    public bool HasClearedHpnForUnlockStory(int targetStep)
    {
        // Same clamping as HasEnoughFavorForUnlockStory, but reads the happening column.
        if (targetStep < 1)
        {
            Debug.Log($"Not Valid TargetStep - {targetStep} -> 1");
            targetStep = 1;
        }
        else if (targetStep > 3)
        {
            Debug.Log($"Not Valid TargetStep - {targetStep} -> 3");
            targetStep = 3;
        }

        return _canUnlockStory[targetStep - 1, 1];
    }
    #endregion

    #region # 해프닝 [외부호출: Tile해프닝 생성]    
    /// <summary>
    /// Needs a current happening name that exists in the happening case table and a facility build
    /// ID found for its step.
    /// </summary>
    public bool HasPossibleUnitHpn => !string.IsNullOrEmpty(_curDrawbleHpnName)
        && null != TableDataManager.Instance.FindHappeningCaseData(_curDrawbleHpnName)
        && _curFacilityIDHpn != null;
    
    public string FacilityIDToWantWithHpn => _curFacilityIDHpn;

    public FacilitySubType FacilTypeToWantWithHpn
    {
        get
        {
            // Returns NO_ADVHPN without a step table or with a step outside 1..3. Otherwise it
            // parses the stored subtype name, and Enum.Parse throws on a name that is not defined.
            if (_mainHpnInfoByStep == null) { return FacilitySubType.NO_ADVHPN; }

            if(_curHpnStep < 1 || _curHpnStep > 3) { return FacilitySubType.NO_ADVHPN; }

            string strFacilType = _mainHpnInfoByStep[_curHpnStep - 1, 0];

            return (FacilitySubType)System.Enum.Parse(typeof(FacilitySubType), strFacilType);
        }
    }

    private string FindPossibleFacilityBuildIDWithHpn
    {
        get
        {
            if (_mainHpnInfoByStep == null) { return null; }

            // The validity check below rejects an empty or undefined name, or a facility the camp
            // lacks, so Parse only ever sees defined names.
            string targetTileStr = _mainHpnInfoByStep[_curHpnStep - 1, 0];

            if (!CheckValidityRelatedFacilOnInn(targetTileStr)) { return null; }

            FacilitySubType targetFacilTile = (FacilitySubType)System.Enum.Parse(
                typeof(FacilitySubType),
                targetTileStr);

            // targetTile이 없을 경우 상위 등급의 타일로 반환됨
            return InnTileManager.Instance.GetFacilTileBuildIdOrHigher(targetFacilTile, _character.Camp);
        }
    }

    private bool CheckValidityRelatedFacilOnInn(int targetStep)
    {
        if (_mainHpnInfoByStep == null) { return false; }

        // Rejects a step outside 1..3 before using it as a row index, then checks that step's
        // facility subtype.
        if (targetStep < 1 || targetStep > 3) { return false; }

        return CheckValidityRelatedFacilOnInn(_mainHpnInfoByStep[targetStep - 1, 0]);
    }
    private bool CheckValidityRelatedFacilOnInn(string refTileSubType)
    {
        // Valid only when the name is non-empty, names a defined FacilitySubType, and the inn has
        // that tile or a higher one for the character's camp.
        if (string.IsNullOrEmpty(refTileSubType)) { return false; }

        if (!System.Enum.IsDefined(typeof(FacilitySubType), refTileSubType))
        {
            return false;
        }

        FacilitySubType facilTile = (FacilitySubType)System.Enum.Parse(
            typeof(FacilitySubType), 
            refTileSubType);

        if (InnTileManager.Instance.HasFacilTileOrHigher(facilTile, _character.Camp))
        {
            return true;
        }

        return false;
    }

    public void OccurUnitHpn(int intPeriod)
    {
        Debug.Log($"모험가 해프닝 등록: {_curHpnStep}단계 - {_curFacilityIDHpn} 타일 - {_curDrawbleHpnName}");

        // Registers the current happening under the character's spawn ID.
        HappeningCaseManager.Instance.RegisterReactHpnOrUnitHpnCase(
            _curDrawbleHpnName,
            _character.SpawnID,
            true);
    }

    public FavorRank CurFavorRank
    {
        get
        {
            // RARE is LOVE or NORMAL depending only on favor for step 2. UNIQUE needs both favor
            // and a cleared happening for step 3 to be LOVE, or for step 2 to be LIKE. Every other
            // grade is NORMAL.
            switch (_character.Grade)
            {
                case CharacterGrade.RARE:
                    return (HasEnoughFavorForUnlockStory(2) ? FavorRank.LOVE : FavorRank.NORMAL);
                case CharacterGrade.UNIQUE:
                    if (HasEnoughFavorForUnlockStory(3) && HasClearedHpnForUnlockStory(3)) { return FavorRank.LOVE; }

                    if (HasEnoughFavorForUnlockStory(2) && HasClearedHpnForUnlockStory(2)) { return FavorRank.LIKE; }

                    return FavorRank.NORMAL;
                default:
                    return FavorRank.NORMAL;
            }
        }
    }

    public void UpdateFavorConditions(bool updateDrawbleHpnStep)
    {
        // Recomputes only the favor column; the happening column keeps its values. Passing true
        // also tries to promote the offered happening.
        SetUnlockStoryConditionsByFavorScore();

        if (updateDrawbleHpnStep)
        {
            UpdateCurDrawbleHpnItemByFavorScore();
        }
    }
    private void UpdateCurDrawbleHpnItemByFavorScore()
    {
        if (_character.Grade != CharacterGrade.UNIQUE) { return; }

        if (_mainHpnInfoByStep == null) { return; }

        // 모든 호감도의 소설을 열람한 경우
        if (_character.ClearedUnitHpnStep == 3 || string.IsNullOrEmpty(_curDrawbleHpnName)) { return; }

        // 이미 최상의 해프닝 상태인 경우
        if (IsMainHpnOnThisStep(_curDrawbleHpnName, _character.ClearedUnitHpnStep)) { return;  }

        // Targets step (int)CurFavorRank + 2. The favor check clamps the step to 1..3, but the
        // facility check returns false outside 1..3, which leaves the happening unchanged.
        int tempRefChangeLV = (int)CurFavorRank + 2;

        if (HasEnoughFavorForUnlockStory(tempRefChangeLV))
        {
            if (CheckValidityRelatedFacilOnInn(tempRefChangeLV))
            {
                // Switches to the target step's main happening and looks up its facility build ID
                // again.
                _curHpnStep = (sbyte)tempRefChangeLV;
                _curDrawbleHpnName = _mainHpnInfoByStep[tempRefChangeLV - 1, 1];
                
                _curFacilityIDHpn = FindPossibleFacilityBuildIDWithHpn;
            }
        }
    }

    public (sbyte, sbyte) RecordClearedUnitHpn(string hpnItemName)
    {

        // Returns (0, 0) when the character has no step table.
        if (_mainHpnInfoByStep == null)
        {
            Debug.Log($"Not Have MainHpnInfoByStap - {_character.UName}");
            return (0, 0);
        }
        
        // The recorded step is zero-based, so current step 2 records 1.
        sbyte recordedClearStep = (sbyte)(_curHpnStep - 1);
        sbyte variation;

        // Only clearing the current step's main happening counts. It unlocks the happening column
        // for every row up to that step and reads the variation from the last character of
        // hpnItemName. Clearing a variant returns variation -1 and changes nothing.
        if (_curDrawbleHpnName == _mainHpnInfoByStep[_curHpnStep - 1, 1])
        {
            for (int i = 0; i < _curHpnStep; i++)
            {
                _canUnlockStory[i, 1] = true;
            }

            // Digits 1-3 map to variations 1-3; 'A', 'a' and any other character map to 0.
            switch (hpnItemName[hpnItemName.Length - 1])
            {
                case '1': variation = 1; break;
                case '2': variation = 2; break;
                case '3': variation = 3; break;
                case 'A':
                case 'a': variation = 0; break;
                default: variation = 0; break;
            }
        }
        else
        {
            variation = -1;
        }

        return (recordedClearStep, variation);
    }

    public bool IsMainHpnOnThisStep(string refHpnCaseName, int refClearedHpnStep)
    {
        int fixedClearedHpnStep;
        // The row index equals the cleared step, so the comparison is against the next step's main
        // happening; cleared 1 compares against lv2_hpn. Values below 1 use row 0, and 3 or more
        // use row 2.
        if (refClearedHpnStep < 1)
        {
            fixedClearedHpnStep = 0;
        }
        else if (refClearedHpnStep >= _mainHpnInfoByStep.GetLength(0))
        {
            fixedClearedHpnStep = _mainHpnInfoByStep.GetLength(0) - 1;
        }
        else
        {
            fixedClearedHpnStep = refClearedHpnStep;
        }

        return (refHpnCaseName == _mainHpnInfoByStep[fixedClearedHpnStep, 1]);
    }
    #endregion
}
