/// <summary>
/// Seven build kinds, DEV 0 through EXHIBITION 6; the default value is DEV.
/// </summary>
public enum GameBuildType
{
    DEV = 0,
    DEMO = 1,
    PROLOGUE = 2,
    CBT = 3,
    EA = 4,
    RC = 5,
    EXHIBITION = 6,
}
