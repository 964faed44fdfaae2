/// <summary>
/// Autosave of one monthly goal on a day.
/// </summary>
public struct SaveInfo_MonthlyGoal
{
    public int      uid;
    /// <summary>
    /// MgState as byte.
    /// </summary>
    public byte     mgState;
    /// <summary>
    /// MgCondState as byte.
    /// </summary>
    public byte     mgCondState;
    public bool     isHidden;
    /// <summary>
    /// The condition's value checked on this stage, as text.
    /// </summary>
    public string   mgCond_curValue;
}
