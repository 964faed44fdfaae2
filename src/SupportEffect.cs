/*
 * Holds one support effect: its table data, a generator ID tying it to a skill and tile, a
 * duration with a turn countdown, and a lifecycle state. Each Init overload copies the table entry
 * through InitCommon first. It then sets the ID, duration, parameter and state for a tile, unit,
 * battle unit or inn, either fresh or restored from a SaveInfo_SupEffect. WrapupData counts active
 * effects down each turn and marks them RESULT at zero. The Ref properties parse the generator ID
 * back into its parts.
 */
using System;

public class SupportEffect
{
    // Properties
    int _uid;
    string _uName;
    string _strName;
    string _strDesc;

    SupportType _supType;
    string _strSetFxDesc;
    string _imgIcon;

    string _param;
    string _genID;              // 스킬로 해금되는 효과의 경우, 스킬 명칭 + "_" + 타일 명칭으로 조합 가능
    string _strSupComments;     // 스킬로 부여하지 않은 Dynamic한 보조효과인 경우, 보조효과를 부여한 사유를 기록함
    int _duration;
    SupFxState _supEffectState;

    // 유동적인 Properties
    int _remainedTurn;

    // Interface 관련
    public string UName { get => _uName; }
    public string StrName { get => _strName; }
    public string Param { get => _param; }
    public SupFxState State => _supEffectState;
    public SupportType SupType => _supType;

    public int RemainedTurn => _remainedTurn;
    public int Duration => _duration;
    public string GenID => _genID;
    public string StrSupComments => _strSupComments;

    /// <summary>
    /// A null or empty key gives an empty string without calling Localization.
    /// </summary>
    public string L10N_SetFxDesc => !string.IsNullOrEmpty(_strSetFxDesc) ? Localization.Get(_strSetFxDesc, true) : "";
    public string L10N_Desc => !string.IsNullOrEmpty(_strDesc) ? Localization.Get(_strDesc, true) : "";
    public string ImgIcon { get => _imgIcon; }

    // 프로세스
    void InitCommon(SupportEffectData baseData)
    {
        // Sets the state to RESERVED and the comments to empty. Every Init overload calls this
        // first, so its own values override these.
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _imgIcon = baseData.imgIcon;
        _supType = baseData.supportType;
        _strSetFxDesc = baseData.strSetFxDesc;
        _supEffectState = SupFxState.RESERVED;
        _strSupComments = "";
    }
    public void InitForTile(SupportEffectData baseData, string genID, int duration, string param)
    {
        this.InitCommon(baseData);
        _genID = genID;
        _duration = duration;
        _param = param;
        _remainedTurn = duration;
    }
    /// <summary>
    /// Restores a saved tile effect. The state and remaining turns come from the save rather than
    /// being recomputed.
    /// </summary>
    public void InitForTile(SupportEffectData baseData, SaveInfo_SupEffect saveInfo)
    {
        this.InitCommon(baseData);
        _genID = saveInfo.genID;
        _duration = saveInfo.duration;
        _param = saveInfo.param;
        _supEffectState = (SupFxState)saveInfo.supEffectState;
        _remainedTurn = saveInfo.curRemainedTurn;
    }
    public void InitForUnit(SupportEffectData baseData, string genID, int duration, string param, string strSupComments)
    {
        this.InitCommon(baseData);
        _genID = genID;
        _duration = duration;
        _param = param;
        // Must run after _genID is set, since the state is derived from it.
        SetStateCommonForUnitByMoveSkill();
        _remainedTurn = duration;
        _strSupComments = strSupComments;
    }
    public void InitForUnit(SupportEffectData baseData, SaveInfo_SupEffect saveInfo)
    {
        this.InitCommon(baseData);
        _genID = saveInfo.genID;
        _duration = saveInfo.duration;
        _param = saveInfo.param;
        _supEffectState = (SupFxState)saveInfo.supEffectState;
        _remainedTurn = saveInfo.curRemainedTurn;
        _strSupComments = saveInfo.strSupComments;
    }
    void SetStateCommonForUnitByMoveSkill()
    {
        // An effect whose ID contains NoSkillTag skips the skill lookup and is active at once.
        if (_genID.Contains(DIConstants.NoSkillTag) == true)
        {
            _supEffectState = SupFxState.ACTIVED;
            return;
        }

        var baseMSEData = SkillManager.Instance.MoveSkills.Find(x => { return (x.UName == this.RefSkillUName); });
        // If no registered move skill matches RefSkillUName, the state stays RESERVED from
        // InitCommon.
        if (baseMSEData == null)
        {
            UnityEngine.Debug.Log("ERROR - No Skill");
            return;
        }

        // For happening and weather skills, globally targeted effects activate at once and others
        // go to PRE_ACTIVE. All other generators leave the effect RESERVED.
        if (baseMSEData.GeneratorType == SkillGeneratorType.Happening || baseMSEData.GeneratorType == SkillGeneratorType.Weather)
        {
            if (baseMSEData.TargetType == MSkillTargetType.GLOBAL)
            {
                _supEffectState = SupFxState.ACTIVED;
                return;
            }
            _supEffectState = SupFxState.PRE_ACTIVE;
        }
        else
        {
            _supEffectState = SupFxState.RESERVED;
        }
    }
    public void InitForBTUnit(SupportEffectData baseData, string genID, string param)
    {
        this.InitCommon(baseData);
        _genID = genID;
        // Battle-unit effects always last exactly one turn.
        _duration = 1;
        _remainedTurn = _duration;
        _param = param;
        _supEffectState = SupFxState.RESERVED;
    }
    public void InitForInn(SupportEffectData baseData, string genID, int duration, string param, bool isFromHpn)
    {
        this.InitCommon(baseData);
        _genID = genID;
        _duration = duration;
        _remainedTurn = _duration;
        _param = param;
        // Inn effects from a happening start ACTIVED; others wait in RESERVED.
        if (isFromHpn == true)
        {
            _supEffectState = SupFxState.ACTIVED;
        }
        else
        {
            _supEffectState = SupFxState.RESERVED;
        }
    }
    public void InitForInn(SupportEffectData baseData, SaveInfo_SupEffect saveInfo)
    {
        this.InitCommon(baseData);
        _genID = saveInfo.genID;
        _duration = saveInfo.duration;
        _param = saveInfo.param;
        _supEffectState = (SupFxState)saveInfo.supEffectState;
        _remainedTurn = saveInfo.curRemainedTurn;
    }
    public SupportEffect ClearExpired()
    {
        return this;
    }
    public void WrapupData()
    {
        // Only ACTIVED effects count down.
        if (_supEffectState != SupFxState.ACTIVED)
        {
            return;
        }
        // Runs before the decrement, so a forced zero ends the effect in this same call.
        this.CheckAndInforceRemoveColdness();

        // Example: 2 remaining turns go to 1 and the effect stays ACTIVED; the next call goes to 0
        // and it becomes RESULT. A remaining value of 0 becomes RESULT at once. A negative value
        // is never decremented and never reaches RESULT.
        if (_remainedTurn > 0)      // Wrap Up
        {
            _remainedTurn--;
        }
        if (_remainedTurn == 0)
        {
            _supEffectState = SupFxState.RESULT;
        }
    }
    void CheckAndInforceRemoveColdness()
    {
        if (this._supType != SupportType.U_COLDNESS)
        {
            return;
        }
        // At night, coldness ends on this turn unless the weather set for next turn this week is
        // BLIZZARD.
        if (CommonMethods.CurPeriod != PeriodOfDay.NIGHT)
        {
            return;
        }
        var wthSkill = WeatherManager.Instance.WeatherTypeOnNextTurnAtThisWeek;
        if (wthSkill != WeatherType.BLIZZARD)
        {
            _remainedTurn = 0;
        }
    }
    public bool ReflectSupEffectState(SupFxState state)
    {
        if (_supEffectState == state)
        {
            return false;
        }
        _supEffectState = state;
        return true;
    }
    /// <summary>
    /// Resets only the countdown; the duration and state are left as they are.
    /// </summary>
    public void RefreshRemainTurn(int duration)
    {
        _remainedTurn = duration;
    }
    public string RefSkillUName
    {
        get
        {
            // The first segment of the ID, split on SeparatorForSpawnID, is the skill name.
            // NoSkillTag maps to an empty string.
            string[] splitedGenID = _genID.Split(DIConstants.SeparatorForSpawnID);
            string resMSEBaseName = splitedGenID[0];
            if (resMSEBaseName == DIConstants.NoSkillTag)
            {
                return "";
            }
            return resMSEBaseName;
        }
    }
    public string RefHpnItemName
    {
        get
        {
            // Parses the ID the same way as RefSkillUName, with NoHpnItemTag mapping to an empty
            // string.
            string[] splitedGenID = _genID.Split(DIConstants.SeparatorForSpawnID);
            string resMSEBaseName = splitedGenID[0];
            if (resMSEBaseName == DIConstants.NoHpnItemTag)
            {
                return "";
            }
            return resMSEBaseName;
        }
    }
    public int RefSkillTileIndex
    {
        get
        {
            // Takes the third ID segment and splits it on SeparatorForTileID; it must give exactly
            // two parts, or the result is -1. Example: segments A, B and C, where C splits into X
            // and 7, return 7. An ID with fewer than three segments throws on the index, and a
            // non-numeric second part makes Convert.ToInt32 throw.
            string[] splitedGenID = _genID.Split(DIConstants.SeparatorForSpawnID);
            string[] splitedTileName = splitedGenID[2].Split(DIConstants.SeparatorForTileID);
            if (splitedTileName.Length != 2)
            {
                return -1;
            }
            return Convert.ToInt32(splitedTileName[1]);
        }
    }
    public bool IsRelatedSpawn
    {
        get
        {
            // True for the six spawn-visit, connect-visit and flock types listed; false for all
            // others.
            switch (_supType)
            {
                case SupportType.I_SPAWN_VISIT_M:
                case SupportType.I_SPAWN_VISIT_S:
                case SupportType.U_connect_NCharVisitToM:
                case SupportType.U_connect_NCharVisitToS:
                case SupportType.I_FLOCK_M:
                case SupportType.I_FLOCK_S:
                    return true;
            }
            return false;
        }
    }
    public CampType RelatedCamp
    {
        get
        {
            // Maps the four listed _M types to MOUNTAIN and the four _S types to SEASIDE. Any
            // other type gives NONE.
            switch (_supType)
            {
                case SupportType.I_SPAWN_VISIT_M:
                case SupportType.I_NOFACIL_M:
                case SupportType.I_FLOCK_M:
                case SupportType.I_LEFLET_CHAP_M:
                    return CampType.MOUNTAIN;

                case SupportType.I_SPAWN_VISIT_S:
                case SupportType.I_NOFACIL_S:
                case SupportType.I_FLOCK_S:
                case SupportType.I_LEFLET_CHAP_S:
                    return CampType.SEASIDE;
            }
            return CampType.NONE;
        }
    }

    public bool IsRelatedWantToEnter
    {
        get
        {
            return CommonMethods.IsRelatedWantToEnterForUnit((int)_supType);
        }
    }
}
