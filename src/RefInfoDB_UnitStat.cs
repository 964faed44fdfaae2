/// <summary>
/// What the record database keeps of one unit that left the stage (or is still there at the end):
/// the stage's result for that unit, written into CharacterRecordData at stage clear and kept in
/// the daily autosave.
/// </summary>
public struct RefInfoDB_UnitStat
{
    public string   spawnID;
    public string   uName;
    /// <summary>
    /// CharStateOnDB as int.
    /// </summary>
    public int      stateForDB;
    public int      curDoubt;
    /// <summary>
    /// CharStateInStage as int.
    /// </summary>
    public int      state;
    public sbyte    favorScore;
    public sbyte    clearedUnitHpnStep;
    public sbyte    varUnitHpnType1;
    public sbyte    varUnitHpnType2;
    public sbyte    varUnitHpnType3;
    public bool     hasBattle;
    public int      spentGoldAtDay;
    public sbyte    unlockPsStep;
    /// <summary>
    /// DeathType as int.
    /// </summary>
    public int      intDeathType;
}
