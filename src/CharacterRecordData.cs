/*
 * Keeps a character's lasting record across stages: seeded from table data, then updated once per
 * stage clear. RecordWhenStageClear maps the stage end state to a stored state and copies favor
 * and step data from the stage snapshot. It also accumulates battles, gold and visits, and on
 * death counts the cause and starts a resurrection countdown. CharacterSpawnData reads these
 * values back when a recorded character spawns again.
 */
using UnityEngine;

public class CharacterRecordData
{
    #region -Private Variables-
    private int _uid;
    private string _uName;
    private CharStateOnDB _stateInGame;
    /// <summary>
    /// Copied into _timeLeftToResurrection on each recorded death; nothing in this class changes
    /// it.
    /// </summary>
    private sbyte _resurrectionCoolDown = 2; // 1턴동안 한 턴 뼁치고 돌아온다.
    private sbyte _timeLeftToResurrection;
    private sbyte _attrScore;
    private sbyte _favorScore;
    private sbyte _clearedUnitHpnStep;
    private sbyte[] _varUnitHpnType;
    private sbyte _doubtValue;
    private sbyte _unlockPsStep;

    private bool _isSpawned;
    private sbyte _visitCount;
    private sbyte _battleCount;
    private sbyte _death_Battle;
    private sbyte _death_Lightning;
    private int _spentGold;
    #endregion

    #region -Public Getter-
    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    public CharStateOnDB CurStateInGame { get { return _stateInGame; } }
    public sbyte TimeLeftToResurrection { get { return _timeLeftToResurrection; } }
    public sbyte AttrScore { get { return _attrScore; } }
    public sbyte ClearedUnitHpnStep { get { return _clearedUnitHpnStep; } }
    public sbyte[] VarUnitHpnType { get { return _varUnitHpnType; } }
    public sbyte FavorScore { get { return _favorScore; } }
    public sbyte DoubtValue { get { return _doubtValue; } }
    public sbyte UnlockPsStep { get { return _unlockPsStep; } }
    public bool IsSpawned { get { return _isSpawned; } }
    public sbyte VisitCount { get { return _visitCount; } }
    public sbyte BattleCount { get { return _battleCount; } }
    public sbyte Death_Battle { get { return _death_Battle; } }
    /// <summary>
    /// Backed by the lightning counter, which also counts FREEZING deaths.
    /// </summary>
    public sbyte Death_ExceptBattle { get { return _death_Lightning; } }
    public int SpendGold { get { return _spentGold; } }
    #endregion

    #region -Constructor-
    public CharacterRecordData()
    {
    }
    public CharacterRecordData(CharacterData baseData)
    {
        Init(baseData);
    }
    #endregion

    #region -Private Method-
    /// <summary>
    /// Starts as not spawned, with zero scores and counters and all three variable type slots at
    /// -1. A null baseData leaves every field at its default.
    /// </summary>
    private void Init(CharacterData baseData)
    {
        // 일시적으로 파라미터 없는 생성자를 쓰고 있는 경우를 막기 위함.
        if (baseData == null) { return; }

        _uid = baseData.uid;
        _uName = baseData.uName;

        _stateInGame = CharStateOnDB.NoSpawned;
        _timeLeftToResurrection = 0;
        _attrScore = 0;
        _clearedUnitHpnStep = 0;
        _varUnitHpnType = new sbyte[] { -1, -1, -1 };
        _favorScore = 0;
        _doubtValue = 0;

        _visitCount = 0;
        _battleCount = 0;
        _death_Battle = 0;
        _death_Lightning = 0;
        _spentGold = 0;

        _isSpawned = false;
    }

    /// <summary>
    /// Sets spawned on every call, even when the state matches no case. Alive and Staying both
    /// store Alive, and Staying also adds one visit. BreakAway stays BreakAway, and Dead takes the
    /// death path.
    /// </summary>
    public void RecordWhenStageClear(RefInfoDB_UnitStat referInfo)
    {
        _isSpawned = true;

        switch ((CharStateInStage)referInfo.state)
        {
            case CharStateInStage.Alive:
                UpdateRecordDataWhenGoAway(referInfo);
                break;
            case CharStateInStage.Staying:
                UpdateRecordDataWhenCheckout(referInfo);
                break;
            case CharStateInStage.BreakAway:
                UpdateRecordDataWhenBreakAway(referInfo);
                break;
            case CharStateInStage.Dead:
                UpdateRecordDataWhenDead(referInfo);
                break;
            default:
                Debug.Log("Error - Not Valid CharacterState");
                break;
        }
    }

    private void UpdateRecordDataWhenGoAway(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);
        _stateInGame = CharStateOnDB.Alive;
    }

    private void UpdateRecordDataWhenCheckout(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);
        _stateInGame = CharStateOnDB.Alive;
        _visitCount += 1;
    }

    private void UpdateRecordDataWhenBreakAway(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);
        _stateInGame = CharStateOnDB.BreakAway;
    }

    private void UpdateRecordDataWhenDead(RefInfoDB_UnitStat referInfo)
    {
        UpdateCommonRecordData(referInfo);

        Debug.Log(string.Format("사망 체크 수정 필요: {0} {1}", referInfo.intDeathType, _death_Battle));

        // NONE returns after the common data is updated but before the state or countdown change.
        // Any other value not listed skips the counters yet still marks the character Dead.
        switch ((DeathType)referInfo.intDeathType)
        {
            case DeathType.BATTLE:
                _death_Battle += 1;
                break;
            case DeathType.LIGHTNING:
            case DeathType.FREEZING:
                _death_Lightning += 1;
                break;
            case DeathType.NONE:
                Debug.Log("Error - Not Dead");
                return;
        }

        _stateInGame = CharStateOnDB.Dead;
        _timeLeftToResurrection = _resurrectionCoolDown;
    }

    /// <summary>
    /// Favor, steps, variable types and unlock step are replaced by the stage values, while battles
    /// and gold accumulate. For example, 100 gold plus a stage spending 40 stores 140.
    /// </summary>
    private void UpdateCommonRecordData(RefInfoDB_UnitStat referInfo)
    {
        _favorScore = referInfo.favorScore;
        _clearedUnitHpnStep = referInfo.clearedUnitHpnStep;
        _varUnitHpnType[0] = referInfo.varUnitHpnType1;
        _varUnitHpnType[1] = referInfo.varUnitHpnType2;
        _varUnitHpnType[2] = referInfo.varUnitHpnType3;
        _battleCount += (sbyte)(referInfo.hasBattle ? 1 : 0);
        _spentGold += referInfo.spentGoldAtDay;
        _unlockPsStep = referInfo.unlockPsStep;
    }
    #endregion

    #region -MassiveMigration-
    /// <summary>
    /// Overwrites the favor score only when refVerInfo equals 42, logging old and new values. Any
    /// other value leaves the record untouched.
    /// </summary>
    public void MigrationFavorScores_Jun25(sbyte targetValue, int refVerInfo)
    {
        if (refVerInfo != 42) { return; }

        Debug.Log($"[Migration_Jun25] {_uName} - FavorScore: {_favorScore} to {targetValue} (Step{_clearedUnitHpnStep})");
        _favorScore = targetValue;
    }
    #endregion
}
