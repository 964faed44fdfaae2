/// <summary>
/// Saved story steps cast straight to this, so PS1 to PS3 are 1 to 3 and NONE is 0. Compared by
/// order: HIDE is below everything (never met), and NOSPAWN_TOTALCOLLECTION (known from the
/// collection but not met in this game) sits between it and NONE.
/// </summary>
public enum PsUnlockLV
{
    HIDE = -2,
    NOSPAWN_TOTALCOLLECTION = -1,
    NONE = 0,
    PS1 = 1,
    PS2 = 2,
    PS3 = 3,
}
